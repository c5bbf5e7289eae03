/*
 * Plays the game-over sequence and decides what follows it. Init stores the continue and quit
 * callbacks and hides the view. StartAnimation shows the view, fires the Animator "Start" trigger,
 * stops the music and plays the game-over sound. OnEventFinish then opens either the result screen
 * or the continue dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameOverViewController : MonoBehaviour
{
	[SerializeField]
	private Animator m_Animator;

	[SerializeField]
	private Text m_Text;

	private Action m_CallbackContinue;

	private Action m_CallbackQuit;

	private bool m_IsTouchScreen;

	private bool m_IsQuit;

	public void Init(Action callbackContinue, Action callbackQuit)
	{
		this.m_CallbackContinue = callbackContinue;
		this.m_CallbackQuit = callbackQuit;
		this.m_Text.transform.localPosition = new Vector3(0f, 1300f, 0f);
		base.gameObject.SetActive(false);
		this.m_IsTouchScreen = false;
		this.m_IsQuit = false;
	}

	public void OnEventStart()
	{
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_7_GAME_OVER, 0.5f);
	}

	public void OnEventFinish()
	{
		if (this.m_IsQuit)
		{
			Singleton<ViewControllerManager>.Instance.ResultViewController.Show(this.m_CallbackQuit);
			return;
		}
		// Count > limit − 1 is the same as count ≥ limit. With a limit of 3, a count of 3 goes to
		// the result screen and a count of 2 still gets the dialog.
		int key = MasterData.GameDefines.GetByKey("KEY_CONTINUE_SHOW_AD_LIMIT");
		if (Singleton<GameSystem>.Instance.GetGameRecordData().GetContinueShowAdCount() > key - 1)
		{
			Singleton<ViewControllerManager>.Instance.ResultViewController.Show(this.m_CallbackQuit);
			return;
		}
		Singleton<DialogManager>.Instance.ContinueDialog.Show(delegate
		{
			if (this.m_CallbackContinue == null)
			{
				return;
			}
			this.m_CallbackContinue.Invoke();
		}, delegate
		{
			if (this.m_CallbackQuit == null)
			{
				return;
			}
			this.m_CallbackQuit.Invoke();
		});
		// Scores are sent and records saved only on this dialog path, not on either early return
		// to the result screen.
		Singleton<ViewControllerManager>.Instance.ScoreViewController.SendScore();
		Singleton<GameSystem>.Instance.SaveUserRecordData();
	}

	public void StartAnimation(bool isQuit)
	{
		Singleton<ViewControllerManager>.Instance.GimicSelectViewController.Reset();
		this.m_IsQuit = isQuit;
		this.m_IsTouchScreen = false;
		base.gameObject.SetActive(true);
		this.m_Animator.SetTrigger("Start");
		Singleton<SoundManager>.Instance.StopBGM();
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_7_GAME_OVER, 0.5f);
	}

	public bool IsFinishedAnimation()
	{
		// True only once layer 0's current state has played past one full cycle and no transition
		// is running on that layer.
		return this.m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f && !this.m_Animator.IsInTransition(0);
	}

	public bool IsTouchScreen()
	{
		return this.m_IsTouchScreen;
	}

	private void AppleTvTouchCallback(TouchManager.STATE state)
	{
		if (state == TouchManager.STATE.CLICK)
		{
			if (!this.IsFinishedAnimation())
			{
				return;
			}
			// Clicks before the animation finishes are dropped. After that, the flag that
			// IsTouchScreen reports is raised only when the one-second fade-out completes.
			Singleton<FadeManager>.Instance.FadeOut(1f, delegate
			{
				this.m_IsTouchScreen = true;
			});
		}
	}
}
