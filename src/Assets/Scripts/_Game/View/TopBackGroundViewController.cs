/*
 * Drives the top screen background: it initialises and starts each walking NPC object and shows or
 * hides a description panel.
 */
using UnityEngine;
using UnityEngine.UI;


public class TopBackGroundViewController : MonoBehaviour
{
	[SerializeField] private TopNpcObject[] m_NpcObjects;

	[SerializeField] private DialogComponent m_DescriptionObject;
	[SerializeField] private Text m_Description;
	
	public void Init () 
	{
        for (int i = 0; i < m_NpcObjects.Length; i++)
		{
			m_NpcObjects[i].Init();
		}
		// Init deactivates the panel directly rather than through Hide.
		m_DescriptionObject.gameObject.SetActive(false);
	}

	public void StartNpcs()
	{
		for (int i = 0; i < m_NpcObjects.Length; i++)
		{
			m_NpcObjects[i].StartWalk();
		}
	}
	
	public void ShowDescription(string text)
	{
		m_DescriptionObject.Show(null);
		m_Description.text = text;
		// The font is taken from ResourceManager on every show.
		m_Description.font = Singleton<ResourceManager>.Instance.GetFont();
	}

	public void HideDescription()
	{
		m_DescriptionObject.Hide();
	}
}
