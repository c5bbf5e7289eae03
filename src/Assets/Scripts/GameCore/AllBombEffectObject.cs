/*
 * Plays a full-screen bomb effect. StartBomb makes the flash image opaque and activates the
 * object. On the next frame Update starts every sprite animation, then fades the flash while it
 * waits for them. The object deactivates only after each animation reports finished.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;
public class AllBombEffectObject : MonoBehaviour
{
	public enum STATE
	{
		NONE,
		BOMB_EFFECT_INIT,
		BOMB_EFFECT_LOOP
	}
	[SerializeField]
	private Image m_FlashImage;
	[SerializeField]
	private SpriteAnimation[] m_BombEffectImages;
	private AllBombEffectObject.STATE m_State;
	private float m_Ratio;
	public void Init()
	{
		base.gameObject.SetActive(false);
	}
	/// <summary>
	/// Alpha is set to 1 before activation so each run starts from an opaque flash.
	/// </summary>
	public void StartBomb()
	{
		Color color = this.m_FlashImage.color;
		color.a = 1f;
		this.m_FlashImage.color = color;
		base.gameObject.SetActive(true);
		this.ChangeState(AllBombEffectObject.STATE.BOMB_EFFECT_INIT);
	}
	private void Update()
	{
		switch (this.m_State)
		{
		case AllBombEffectObject.STATE.BOMB_EFFECT_INIT:
			this.m_Ratio = 0f;
			for (int i = 0; i < this.m_BombEffectImages.Length; i++)
			{
				this.m_BombEffectImages[i].StartAnimation(false);
			}
			this.ChangeState(AllBombEffectObject.STATE.BOMB_EFFECT_LOOP);
			break;
		case AllBombEffectObject.STATE.BOMB_EFFECT_LOOP:
			// The ratio grows 2 per second and is clamped at 1, so the fade takes half a second;
			// later frames keep the alpha at its ratio-1 value.
			this.m_Ratio += Time.deltaTime * 2f;
			if (this.m_Ratio >= 1f)
			{
				this.m_Ratio = 1f;
			}
			Color color = this.m_FlashImage.color;
			color.a = Lerp.EaseOutQuad(this.m_Ratio, 1f, 0f);
			this.m_FlashImage.color = color;
			for (int j = 0; j < this.m_BombEffectImages.Length; j++)
			{
				if (!this.m_BombEffectImages[j].IsFinished())
				{
					return;
				}
			}
			base.gameObject.SetActive(false);
			this.ChangeState(AllBombEffectObject.STATE.NONE);
			break;
		}
	}
	private void ChangeState(AllBombEffectObject.STATE state)
	{
		this.m_State = state;
	}
}
