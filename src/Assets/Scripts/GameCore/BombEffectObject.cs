/*
 * Shows a short two-sprite bomb burst at a given position. StartAnimation puts sprite 0 on the
 * image and enters BOMB_INIT, and Update resets the counters on the next frame. The counter then
 * advances by the game's animation frame rate until it reaches 2, which deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
public class BombEffectObject : MonoBehaviour
{
	public enum STATE
	{
		NONE,
		BOMB_INIT,
		BOMB_LOOP
	}
	[SerializeField]
	private Sprite[] m_BombSprites;
	[SerializeField]
	private Image m_BombImage;
	private BombEffectObject.STATE m_State;
	private float m_AnimationFrame;
	private int m_AnimationIndex;
	public void Init()
	{
		base.gameObject.SetActive(false);
	}
	public void StartAnimation(Vector3 position)
	{
		base.transform.position = position;
		this.m_BombImage.sprite = this.m_BombSprites[0];
		this.m_BombImage.SetNativeSize();
		base.gameObject.SetActive(true);
		this.ChangeState(BombEffectObject.STATE.BOMB_INIT);
	}
	/// <summary>
	/// True from StartAnimation until the burst ends, including the BOMB_INIT frame.
	/// </summary>
	public bool IsAnimation()
	{
		return this.m_State != BombEffectObject.STATE.NONE;
	}
	private void Update()
	{
		switch (this.m_State)
		{
		case BombEffectObject.STATE.BOMB_INIT:
			this.m_AnimationFrame = 0f;
			this.m_AnimationIndex = 0;
			this.ChangeState(BombEffectObject.STATE.BOMB_LOOP);
			break;
		case BombEffectObject.STATE.BOMB_LOOP:
			this.m_AnimationFrame += Singleton<GameSystem>.Instance.GetAnimationFrameRate();
			// Below 2 the index is 0 or 1. At 0.5 per frame, counters 0.5 and 1.0 show sprites 0
			// and 1, 1.5 keeps sprite 1, and 2.0 deactivates.
			this.m_AnimationIndex = (int)this.m_AnimationFrame % 2;
			if (this.m_AnimationFrame >= 2f)
			{
				base.gameObject.SetActive(false);
				this.ChangeState(BombEffectObject.STATE.NONE);
			}
			else
			{
				this.m_BombImage.sprite = this.m_BombSprites[this.m_AnimationIndex];
				this.m_BombImage.SetNativeSize();
			}
			break;
		}
	}
	private void ChangeState(BombEffectObject.STATE state)
	{
		this.m_State = state;
	}
}
