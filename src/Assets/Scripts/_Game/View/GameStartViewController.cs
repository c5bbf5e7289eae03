/*
 * Shows the stage-start banner and reports when its animation ends. StartAnimation sets the upper
 * label to "TUTORIAL" or "STAGE n", activates the object and arms the state machine. The next
 * Update fires the animator's "Start" trigger, and later frames poll until the clip has run past
 * its end, then mark FINISH and hide the object. The start sound and the finish callback are
 * driven separately, through the public On-event methods, not by this state machine.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class GameStartViewController : MonoBehaviour
{
	public enum STATE
	{
		NONE,
		START_TEXT_INIT,
		START_TEXT_LOOP,
		FINISH,
	}

	[SerializeField] private Animator m_Animator;
	[SerializeField] private Text m_TextUp;
	[SerializeField] private Text m_TextDown;

	private STATE m_State;
	private Action m_CallbackFinish;

	/// <summary>
	/// Hides the banner and resets to NONE, where Update does nothing until StartAnimation.
	/// </summary>
	public void Init()
	{
		gameObject.SetActive(false);
		ChangeState(STATE.NONE);
	}

	private void Update()
	{
		switch (m_State)
		{
			case STATE.START_TEXT_INIT:
				m_Animator.SetTrigger("Start");
				ChangeState(STATE.START_TEXT_LOOP);
				break;

			case STATE.START_TEXT_LOOP:
				if (IsFinishedAnimation())
				{
					ChangeState(STATE.FINISH);
					// Deactivating the object stops Update, so FINISH is never left except by a
					// new StartAnimation.
					gameObject.SetActive(false);
				}
				break;
		}
	}

	private void ChangeState(STATE state)
	{
		m_State = state;
	}
	
	#region StartText Event

	public void OnEventStartIn()
	{
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_6_GAME_START, 0.5f);
	}

	public void OnEventStartOut()
	{
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_6_GAME_START, 0.5f);
	}

	/// <summary>
	/// Runs the callback stored by StartAnimation; before any StartAnimation it is null and nothing
	/// happens.
	/// </summary>
	public void OnEventFinish()
	{
		if (m_CallbackFinish != null)
		{
			m_CallbackFinish();
		}
	}
	
	#endregion

	public void StartAnimation(Action callback)
	{
		m_CallbackFinish = callback;

        if (Singleton<GameSystem>.Instance.IsTutorial)
        {
            m_TextUp.text = "TUTORIAL";
        }
        else
        {
            m_TextUp.text = string.Format( "STAGE {0}", Singleton<StageManager>.Instance.GetCurrentTotalStageNum() );
        }

		gameObject.SetActive(true);
		ChangeState(STATE.START_TEXT_INIT);
	}

	public bool IsFinishedAnimation()
	{
		// normalizedTime counts completed loops of the current state on layer 0, so 1.02 means
		// just past the end; the transition check keeps a blend into another state from counting
		// as finished.
		if(m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !m_Animator.IsInTransition(0))
		{
			return true;
		}
		return false;
	}

	public bool IsFinished()
	{
		return m_State == STATE.FINISH;
	}
}
