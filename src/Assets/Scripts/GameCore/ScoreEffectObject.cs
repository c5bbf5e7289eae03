/*
 * Shows a floating score number. A Start method writes the score text, sets the start and end
 * points and activates the object. Update moves it linearly between them over one second of frame
 * time, then hides it and returns to NONE. IsFinished reports NONE so a pool can reuse the object.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;
public class ScoreEffectObject : MonoBehaviour
{
	public enum STATE
	{
		NONE,
		EFFECT_INIT,
		EFFECT_LOOP
	}
	[SerializeField]
	private Text m_ScoreText;
	private Transform m_ThisTransform;
	private Vector3 m_StartPosition;
	private Vector3 m_EndPosition;
	private ScoreEffectObject.STATE m_State;
	private float m_EffectRatio;
	/// <summary>
	/// Caches the transform that both Start methods use, so it must be called first; the text
	/// starts as "0".
	/// </summary>
	public void Init()
	{
		this.m_ThisTransform = base.transform;
		this.m_ScoreText.text = "0";
		this.m_EffectRatio = 0f;
		this.m_StartPosition = Vector3.zero;
		this.m_EndPosition = Vector3.zero;
		base.gameObject.SetActive(false);
		this.ChangeState(ScoreEffectObject.STATE.NONE);
	}
	private void Update()
	{
		switch (this.m_State)
		{
		case ScoreEffectObject.STATE.EFFECT_INIT:
			this.m_EffectRatio = 0f;
			this.ChangeState(ScoreEffectObject.STATE.EFFECT_LOOP);
			break;
		case ScoreEffectObject.STATE.EFFECT_LOOP:
			this.m_EffectRatio += Time.deltaTime;
			if (this.m_EffectRatio >= 1f)
			{
				this.m_EffectRatio = 1f;
				this.ChangeState(ScoreEffectObject.STATE.NONE);
				base.gameObject.SetActive(false);
			}
			this.m_ThisTransform.localPosition = Lerp.Linear(this.m_EffectRatio, this.m_StartPosition, this.m_EndPosition);
			break;
		}
	}
	public void StartAnimation(int score, Vector3 position)
	{
		this.m_StartPosition = position;
		// Rises 20 units. Called through ScoreEffectViewController, which already adds 20, a score
		// at (0, 0, 0) travels from (0, 20, 0) to (0, 40, 0).
		this.m_EndPosition = position + new Vector3(0f, 20f, 0f);
		this.m_ThisTransform.localPosition = this.m_StartPosition;
		this.m_ScoreText.text = score.ToString();
		base.gameObject.SetActive(true);
		this.ChangeState(ScoreEffectObject.STATE.EFFECT_INIT);
	}
	public void StartAnimationForDestination(int score, Vector3 position)
	{
		// Shifted 30 units right and rises 60, three times the plain variant.
		this.m_StartPosition = position + new Vector3(30f, 0f, 0f);
		this.m_EndPosition = position + new Vector3(30f, 60f, 0f);
		this.m_ThisTransform.localPosition = this.m_StartPosition;
		this.m_ScoreText.text = score.ToString();
		base.gameObject.SetActive(true);
		this.ChangeState(ScoreEffectObject.STATE.EFFECT_INIT);
	}
	public bool IsFinished()
	{
		return this.m_State == ScoreEffectObject.STATE.NONE;
	}
	private void ChangeState(ScoreEffectObject.STATE state)
	{
		this.m_State = state;
	}
}
