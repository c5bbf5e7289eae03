/*
 * Plays a short screen flash plus one pooled miss effect at a given position. Both start methods
 * restart the flash and give the position to the first MissEffectObject that reports finished. If
 * none is free, only the flash plays. Init resets the pool and hides the flash.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;
public class MissEffectViewController : MonoBehaviour
{
	[SerializeField]
	private Image m_FlashImage;
	[SerializeField]
	private MissEffectObject[] m_MissEffectObject;
	private float m_Ratio;
	private bool m_IsFlash;
	public void Init()
	{
		for (int i = 0; i < this.m_MissEffectObject.Length; i++)
		{
			this.m_MissEffectObject[i].Init();
		}
		this.m_FlashImage.gameObject.SetActive(false);
	}
	private void Update()
	{
		if (this.m_IsFlash)
		{
			// Ratio reaches 1 after 0.2 seconds. Mapped to 0 to 360 degrees, |sin| peaks at ratios
			// 0.25 and 0.75, so the flash blinks twice, each time easing alpha up to 0.3.
			this.m_Ratio += Time.deltaTime * 5f;
			if (this.m_Ratio >= 1f)
			{
				// Clamping to 1 gives |sin 360°| near 0, so the last frame sets alpha near 0 as
				// the image hides.
				this.m_Ratio = 1f;
				this.m_IsFlash = false;
				this.m_FlashImage.gameObject.SetActive(false);
			}
			float angle = Lerp.Linear(this.m_Ratio, 0f, 360f);
			float t = Mathf.Abs(Mathf.Sin(Mathf.Deg2Rad * angle));
			Color color = this.m_FlashImage.color;
			color.a = Lerp.EaseOutQuad(t, 0f, 0.3f);
			this.m_FlashImage.color = color;
		}
	}
	private void InitFlashAnimation()
	{
		Color color = this.m_FlashImage.color;
		color.a = 0f;
		this.m_FlashImage.color = color;
		this.m_IsFlash = true;
		this.m_Ratio = 0f;
		this.m_FlashImage.gameObject.SetActive(true);
	}
	public void StartAnimation(Vector3 position)
	{
		this.InitFlashAnimation();
		for (int i = 0; i < this.m_MissEffectObject.Length; i++)
		{
			if (this.m_MissEffectObject[i].IsFinished())
			{
				this.m_MissEffectObject[i].StartAnimation(position);
				break;
			}
		}
	}
	public void StartAnimationForDestination(Vector3 position)
	{
		this.InitFlashAnimation();
		for (int i = 0; i < this.m_MissEffectObject.Length; i++)
		{
			if (this.m_MissEffectObject[i].IsFinished())
			{
				this.m_MissEffectObject[i].StartAnimationForDestination(position);
				break;
			}
		}
	}
}
