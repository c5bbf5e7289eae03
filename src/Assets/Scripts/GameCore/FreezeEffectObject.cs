/*
 * Runs a two-second freeze effect. StartAnimation activates the object and starts every child snow
 * effect, and Update hides the object once the summed frame time reaches 2 seconds.
 */
using UnityEngine;
public class FreezeEffectObject : MonoBehaviour
{
	[SerializeField]
	private SnowEffectObject[] m_SnowEffects;
	private float m_Ratio;
	public void Init()
	{
		for (int i = 0; i < this.m_SnowEffects.Length; i++)
		{
			this.m_SnowEffects[i].Init();
		}
		base.gameObject.SetActive(false);
	}
	public void StartAnimation()
	{
		this.m_Ratio = 0f;
		base.gameObject.SetActive(true);
		for (int i = 0; i < this.m_SnowEffects.Length; i++)
		{
			this.m_SnowEffects[i].StartAnimation();
		}
	}
	private void Update()
	{
		this.m_Ratio += Time.deltaTime;
		if (this.m_Ratio >= 2f)
		{
			base.gameObject.SetActive(false);
		}
	}
}
