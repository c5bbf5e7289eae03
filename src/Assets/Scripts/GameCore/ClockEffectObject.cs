/*
 * Plays a clock effect at a given position. The clock face stays fixed while the hand image steps
 * through four sprites at twice the game's animation frame rate. The object deactivates once the
 * frame counter reaches 4.
 */
using UnityEngine;
using UnityEngine.UI;
public class ClockEffectObject : MonoBehaviour
{
	public enum STATE
	{
		NONE,
		CLOCK_EFFECT_INIT,
		CLOCK_EFFECT_LOOP
	}
	[SerializeField]
	private Sprite[] m_HandSprites;
	[SerializeField]
	private Image m_ClockImage;
	[SerializeField]
	private Image m_HandImage;
	private ClockEffectObject.STATE m_State;
	private float m_AnimationFrame;
	private int m_AnimationIndex;
	public void Init()
	{
		base.gameObject.SetActive(false);
	}
	public void StartAnimation(Vector3 position)
	{
		base.transform.position = position;
		base.gameObject.SetActive(true);
		this.ChangeState(ClockEffectObject.STATE.CLOCK_EFFECT_INIT);
	}
	private void Update()
	{
		switch (this.m_State)
		{
		case ClockEffectObject.STATE.CLOCK_EFFECT_INIT:
			this.m_AnimationFrame = 0f;
			this.m_AnimationIndex = 0;
			this.ChangeState(ClockEffectObject.STATE.CLOCK_EFFECT_LOOP);
			break;
		case ClockEffectObject.STATE.CLOCK_EFFECT_LOOP:
			// At a rate of 0.5 the counter gains 1 per frame, so the hand shows sprites 1, 2 and 3
			// and the object hides at 4; m_HandSprites needs at least four entries.
			this.m_AnimationFrame += Singleton<GameSystem>.Instance.GetAnimationFrameRate() * 2f;
			this.m_AnimationIndex = (int)this.m_AnimationFrame % 4;
			if (this.m_AnimationFrame >= 4f)
			{
				base.gameObject.SetActive(false);
				this.ChangeState(ClockEffectObject.STATE.NONE);
			}
			else
			{
				this.m_HandImage.sprite = this.m_HandSprites[this.m_AnimationIndex];
			}
			break;
		}
	}
	private void ChangeState(ClockEffectObject.STATE state)
	{
		this.m_State = state;
	}
}
