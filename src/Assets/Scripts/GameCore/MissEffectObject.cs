/*
 * Shows a floating "MISS" label. A Start method sets the start and end points and activates the
 * object. Update then moves it linearly between them over one second of frame time and hides it.
 * IsFinished lets callers reuse an idle instance.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;
public class MissEffectObject : MonoBehaviour
{
	public enum STATE
	{
		NONE,
		EFFECT_INIT,
		EFFECT_LOOP
	}
	[SerializeField]
	private Text m_MissText;
	private Transform m_ThisTransform;
	private Vector3 m_StartPosition;
	private Vector3 m_EndPosition;
	private MissEffectObject.STATE m_State;
	private float m_EffectRatio;
	/// <summary>
	/// Must run before either Start method, because both rely on the cached transform.
	/// </summary>
	public void Init()
	{
		this.m_ThisTransform = base.transform;
		this.m_MissText.text = "MISS";
		this.m_EffectRatio = 0f;
		this.m_StartPosition = Vector3.zero;
		this.m_EndPosition = Vector3.zero;
		base.gameObject.SetActive(false);
		this.ChangeState(MissEffectObject.STATE.NONE);
	}
	private void Update()
	{
		switch (this.m_State)
		{
		case MissEffectObject.STATE.EFFECT_INIT:
			this.m_EffectRatio = 0f;
			this.ChangeState(MissEffectObject.STATE.EFFECT_LOOP);
			break;
		case MissEffectObject.STATE.EFFECT_LOOP:
			this.m_EffectRatio += Time.deltaTime;
			// On the last step the state is cleared and the object hidden, but the position is
			// still set to the end point on this frame.
			if (this.m_EffectRatio >= 1f)
			{
				this.m_EffectRatio = 1f;
				this.ChangeState(MissEffectObject.STATE.NONE);
				base.gameObject.SetActive(false);
			}
			this.m_ThisTransform.localPosition = Lerp.Linear(this.m_EffectRatio, this.m_StartPosition, this.m_EndPosition);
			break;
		}
	}
	public void StartAnimation(Vector3 position)
	{
		this.m_StartPosition = position;
		// Rises 30 units; from (100, 50, 0) it ends at (100, 80, 0).
		this.m_EndPosition = position + new Vector3(0f, 30f, 0f);
		this.m_ThisTransform.localPosition = this.m_StartPosition;
		base.gameObject.SetActive(true);
		this.ChangeState(MissEffectObject.STATE.EFFECT_INIT);
	}
	public void StartAnimationForDestination(Vector3 position)
	{
		// Starts 30 units right of the given point, then rises 30.
		this.m_StartPosition = position + new Vector3(30f, 0f, 0f);
		this.m_EndPosition = position + new Vector3(30f, 30f, 0f);
		this.m_ThisTransform.localPosition = this.m_StartPosition;
		base.gameObject.SetActive(true);
		this.ChangeState(MissEffectObject.STATE.EFFECT_INIT);
	}
	public bool IsFinished()
	{
		return this.m_State == MissEffectObject.STATE.NONE;
	}
	private void ChangeState(MissEffectObject.STATE state)
	{
		this.m_State = state;
	}
}
