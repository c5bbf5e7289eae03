/*
 * Shows one life slot as a background with a life icon on top. Gaining or losing that life only
 * toggles the icon, and IsActive reports the icon's own active flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifeObject : MonoBehaviour {

	[SerializeField] private Image m_BackGroundImage;
	[SerializeField] private Image m_LifeImage;

	public void Init()
	{
		m_LifeImage.transform.localPosition = Vector3.zero;
		m_LifeImage.gameObject.SetActive (true);
	}

	public void StartIncreaseLife()
	{
		m_LifeImage.gameObject.SetActive (true);
	}

	public void StartDecreaseLife()
	{
		m_LifeImage.gameObject.SetActive (false);
	}

	public bool IsActive()
	{
		return m_LifeImage.gameObject.activeSelf;
	}

	public void SetActiveObject(bool isActive)
	{
		this.gameObject.SetActive (isActive);
	}
}
