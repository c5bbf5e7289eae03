/*
 * Runs the end-of-run result screen as a state machine that Update advances, mostly one state per
 * frame. Show stores the home callback, starts the result music, routes the back key to
 * OnClickHomeButton, parks the panel above the screen and enters the first state. Update then
 * fills in the labels and icon and waits for the continue dialog to close. It slides the panel in,
 * counts up the values and plays the rank and optional heart animations. Next it captures a
 * screenshot, may open the review dialog, sends tracking events and deletes the saved game data,
 * ending in FINISH. The home, share and Facebook handlers do nothing until FINISH.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultViewController : MonoBehaviour
{
	[SerializeField]
	private GameObject m_OkButton;

	[SerializeField]
	private GameObject m_SnsButton;

	[SerializeField]
	private GameObject m_EveryPlayShareButton;

	[SerializeField]
	private ResultListObject m_ContinueObject;

	[SerializeField]
	private ResultListObject m_ScoreObject;

	[SerializeField]
	private ResultListObject m_StageObject;

	[SerializeField]
	private ResultGimicObject[] m_ResultUsedGimicObjects;

	[SerializeField]
	private ResultRankObject m_RankObject;

	[SerializeField]
	private ResultHeartObject m_HeartObject1;

	[SerializeField]
	private ResultHeartObject m_HeartObject2;

	[SerializeField]
	private ResultNoContinueObject m_NoContinueObject;

	[SerializeField]
	private RawImage m_IconImage;

	[SerializeField]
	private Text m_IconText;

	/// <summary>
	/// Set when the screenshot is taken and read by both share handlers, so they pick the same file
	/// name that was captured.
	/// </summary>
	private bool m_IsNewRecord;

	/// <summary>
	/// Off-screen start offset for the panel; the slide-in eases from this y down to 0.
	/// </summary>
	private readonly Vector3 START_POSITION = new Vector3(0f, 1200f, 0f);

	private Transform m_CacheTransform;

	private Action m_CallbackHome;

	private ResultViewController.STATE m_State;

	/// <summary>
	/// Slide-in progress from 0 to 1, advanced only in SHOW_RESULT_LOOP.
	/// </summary>
	private float m_Ratio;

	private Action m_CallbackTutorialStart;

	/// <summary>
	/// Must run before Show, because Show writes through the transform cached here.
	/// </summary>
	public void Init(Action callbackTutorialStart)
	{
		this.m_CallbackTutorialStart = callbackTutorialStart;
		base.gameObject.SetActive(false);
		this.m_CacheTransform = base.transform;
	}

	private void ChangeState(ResultViewController.STATE state)
	{
		this.m_State = state;
	}

	public bool IsShow()
	{
		return base.gameObject.activeSelf;
	}

	public void Show(Action callbackHome)
	{
		this.m_CallbackHome = callbackHome;
		Singleton<SoundManager>.Instance.PlayBGM(BGMLIST.RESULT);
		// The back key acts like the home button, so it is also ignored until the state machine
		// reaches FINISH.
		Singleton<GameSystem>.Instance.PushBackKeyCallback(delegate
		{
			this.OnClickHomeButton();
		});
		this.m_CacheTransform.localPosition = this.START_POSITION;
		base.gameObject.SetActive(true);
		this.ChangeState(ResultViewController.STATE.SAVE_USER_DATA_INIT);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	private void Update()
	{
		float positionY;
		switch (this.m_State)
		{
		case ResultViewController.STATE.SAVE_USER_DATA_INIT:
			this.m_IsNewRecord = false;
			// The int cast truncates the elapsed game time to a whole number before it is widened
			// to long.
			Singleton<TapjoyManager>.Instance.Tracking("play_time", "play_time-result", null, null, (long)(int)Singleton<GameSystem>.Instance.GetGameElapseTime());
			this.ChangeState(ResultViewController.STATE.SAVE_USER_DATA_LOOP);
			break;
		case ResultViewController.STATE.SAVE_USER_DATA_LOOP:
			this.ChangeState(ResultViewController.STATE.SHOW_PARAM_INIT);
			break;
		case ResultViewController.STATE.SHOW_PARAM_INIT:
			this.m_RankObject.Init();
			this.m_HeartObject1.Init();
			this.m_HeartObject2.Init();
			this.m_NoContinueObject.Init();
			// The continue row is hidden for a run with no continues.
			this.m_ContinueObject.gameObject.SetActive(Singleton<GameSystem>.Instance.GetGameRecordData().GetContinueTotalCount() != 0);
			this.m_ContinueObject.Init();
			this.m_ScoreObject.Init();
			this.m_StageObject.Init();
			// Rows start at zero; VALUE_COUNT_INIT fills in the real values once the panel has
			// slid in.
			this.m_ContinueObject.Setup("CONTINUE", 0);
			this.m_ScoreObject.Setup("SCORE", 0);
			this.m_ScoreObject.SetNewRecord(Singleton<GameSystem>.Instance.GetGameRecordData().IsNewRecordScore());
			this.m_StageObject.Setup("STAGE", 0);
			this.m_StageObject.SetNewRecord(Singleton<GameSystem>.Instance.GetGameRecordData().IsNewRecordStage());
			this.m_EveryPlayShareButton.SetActive(Singleton<EveryplayManager>.Instance.IsRecordingFinished());
			GameRecordData recordData = Singleton<GameSystem>.Instance.GetGameRecordData();
			// Each used-gimic row is paired by index with an id from this array, so
			// m_ResultUsedGimicObjects must hold at most four entries.
			int[] gimicIds = new int[] { 101, 102, 104, 103 };
			for (int i = 0; i < this.m_ResultUsedGimicObjects.Length; i++)
			{
				this.m_ResultUsedGimicObjects[i].Init(gimicIds[i], recordData.GetUseGimicTotalCount(gimicIds[i]));
			}
			int iconId = this.GetResultIconId();
			this.m_IconImage.texture = null;
			this.m_IconImage.texture = Singleton<ResourceManager>.Instance.LoadResultIconTexture(iconId);
			this.m_IconText.text = MasterData.TextResources.GetByKey(string.Format("RESULT_ICON_MESSAGE_{0}", iconId));
			this.m_IconText.font = Singleton<ResourceManager>.Instance.GetFont();
			this.ChangeState(ResultViewController.STATE.SHOW_PARAM_LOOP);
			break;
		case ResultViewController.STATE.SHOW_PARAM_LOOP:
			// Stays in this state while the continue dialog is up, so the panel does not slide in
			// over it.
			if (Singleton<DialogManager>.Instance.ContinueDialog.IsShow())
			{
				break;
			}
			this.ChangeState(ResultViewController.STATE.SHOW_RESULT_INIT);
			break;
		case ResultViewController.STATE.SHOW_RESULT_INIT:
			this.m_Ratio = 0f;
			this.ChangeState(ResultViewController.STATE.SHOW_RESULT_LOOP);
			break;
		case ResultViewController.STATE.SHOW_RESULT_LOOP:
			// Doubling deltaTime makes the slide last about half a second. The ratio is clamped to
			// 1, so the last frame lands exactly on y = 0 before the next state.
			this.m_Ratio += Time.deltaTime * 2f;
			if (this.m_Ratio >= 1f)
			{
				this.m_Ratio = 1f;
				this.ChangeState(ResultViewController.STATE.VALUE_COUNT_INIT);
			}
			positionY = Util.Lerp.EaseOutBack(this.m_Ratio, this.START_POSITION.y, 0f);
			this.m_CacheTransform.localPosition = new Vector3(0f, positionY, 0f);
			break;
		case ResultViewController.STATE.VALUE_COUNT_INIT:
		{
			int continueTotalCount = Singleton<GameSystem>.Instance.GetGameRecordData().GetContinueTotalCount();
			if (continueTotalCount == 0)
			{
				this.m_NoContinueObject.StartAnimation();
			}
			// The continue row shows the full count, but at most 99 is taken off the score and the
			// score never drops below zero. Score 500 with 3 continues shows 497; score 50 with
			// 120 continues shows 0.
			this.m_ContinueObject.Setup("CONTINUE", continueTotalCount);
			if (continueTotalCount >= 100)
			{
				continueTotalCount = 99;
			}
			int score = Singleton<ViewControllerManager>.Instance.ScoreViewController.GetScore() - continueTotalCount;
			if (score < 0)
			{
				score = 0;
			}
			this.m_ScoreObject.Setup("SCORE", score);
			this.m_StageObject.Setup("STAGE", Singleton<StageManager>.Instance.GetCurrentTotalStageNum());
			this.ChangeState(ResultViewController.STATE.VALUE_COUNT_LOOP);
			break;
		}
		case ResultViewController.STATE.VALUE_COUNT_LOOP:
			// Waits until all three rows have finished counting, checking continue, then score,
			// then stage.
			if (!this.m_ContinueObject.IsFinishCounting())
			{
				break;
			}
			if (!this.m_ScoreObject.IsFinishCounting())
			{
				break;
			}
			if (!this.m_StageObject.IsFinishCounting())
			{
				break;
			}
			this.ChangeState(ResultViewController.STATE.SHOW_RANK_INIT);
			break;
		case ResultViewController.STATE.SHOW_RANK_INIT:
			this.m_RankObject.StartAnimation();
			this.ChangeState(ResultViewController.STATE.SHOW_RANK_LOOP);
			break;
		case ResultViewController.STATE.SHOW_RANK_LOOP:
			if (this.m_RankObject.IsFinished())
			{
				this.ChangeState(ResultViewController.STATE.SHOW_HEART_INIT);
			}
			break;
		case ResultViewController.STATE.SHOW_HEART_INIT:
		{
			int allySpawnCount = Singleton<GameSystem>.Instance.GetGameRecordData().GetAllySpawnCount();
			int npcDeadCount = Singleton<GameSystem>.Instance.GetGameRecordData().GetNpcDeadCount(101);
			// Hearts play only when at least six allies spawned and the dead count for id 101 is
			// zero; otherwise the heart step is skipped.
			if (allySpawnCount < 6)
			{
				this.ChangeState(ResultViewController.STATE.SAVE_SCREEN_SHOT_INIT);
			}
			else if (npcDeadCount != 0)
			{
				this.ChangeState(ResultViewController.STATE.SAVE_SCREEN_SHOT_INIT);
			}
			else
			{
				// The two hearts get different arguments, and SHOW_HEART_LOOP waits until both
				// report finished.
				this.m_HeartObject1.StartAnimation(2.5f, 3f);
				this.m_HeartObject2.StartAnimation(1.8f, 2f);
				this.ChangeState(ResultViewController.STATE.SHOW_HEART_LOOP);
			}
			break;
		}
		case ResultViewController.STATE.SHOW_HEART_LOOP:
			if (this.m_HeartObject1.IsFinished() && this.m_HeartObject2.IsFinished())
			{
				this.ChangeState(ResultViewController.STATE.SAVE_SCREEN_SHOT_INIT);
			}
			break;
		case ResultViewController.STATE.SAVE_SCREEN_SHOT_INIT:
			// A file name is created before the capture. m_IsNewRecord then picks the new-record
			// name or the normal one, and the share handlers repeat the same choice.
			Singleton<GameSystem>.Instance.CreateScreenShotFileName();
			this.m_IsNewRecord = Singleton<GameSystem>.Instance.GetGameRecordData().IsNewRecordScore();
			if (this.m_IsNewRecord)
			{
				Application.CaptureScreenshot(Singleton<GameSystem>.Instance.GetScreenShotFileNameForNewRecord());
			}
			else
			{
				Application.CaptureScreenshot(Singleton<GameSystem>.Instance.GetScreenShotFileName());
			}
			this.ChangeState(ResultViewController.STATE.SAVE_SCREEN_SHOT_LOOP);
			break;
		case ResultViewController.STATE.SAVE_SCREEN_SHOT_LOOP:
			this.ChangeState(ResultViewController.STATE.SHOW_REVIEW_INIT);
			break;
		case ResultViewController.STATE.SHOW_REVIEW_INIT:
			// The review dialog is only opened here; the state machine does not wait for it and
			// moves on to tracking.
			if (this.IsShowReview())
			{
				this.ShowReviewDialog();
			}
			this.ChangeState(ResultViewController.STATE.SEND_KPI_INIT);
			break;
		case ResultViewController.STATE.SEND_KPI_INIT:
		{
			GameRecordData gameRecordData = Singleton<GameSystem>.Instance.GetGameRecordData();
			Singleton<TapjoyManager>.Instance.Tracking("video", "video-rec", (long)gameRecordData.GetRecordingCount());
			Singleton<TapjoyManager>.Instance.Tracking("stage", "stage-speed_up", string.Empty, string.Empty, "time", (int)gameRecordData.GetFastForwardTime(), "count", gameRecordData.GetFastForwardCount(), null, 0L);
			// Each delete count is reported only when it is nonzero, with one event per id.
			int deleteGimicCount = gameRecordData.GetDeleteGimicCount(101);
			if (deleteGimicCount != 0)
			{
				Singleton<TapjoyManager>.Instance.Tracking("use_item_destroy", "use_item_destroy", string.Empty, string.Empty, "ladder", deleteGimicCount, null, 0, null, 0L);
			}
			deleteGimicCount = gameRecordData.GetDeleteGimicCount(102);
			if (deleteGimicCount != 0)
			{
				Singleton<TapjoyManager>.Instance.Tracking("use_item_destroy", "use_item_destroy", string.Empty, string.Empty, "dog", deleteGimicCount, null, 0, null, 0L);
			}
			deleteGimicCount = gameRecordData.GetDeleteGimicCount(103);
			if (deleteGimicCount != 0)
			{
				Singleton<TapjoyManager>.Instance.Tracking("use_item_destroy", "use_item_destroy", string.Empty, string.Empty, "spring", deleteGimicCount, null, 0, null, 0L);
			}
			deleteGimicCount = gameRecordData.GetDeleteGimicCount(104);
			if (deleteGimicCount != 0)
			{
				Singleton<TapjoyManager>.Instance.Tracking("use_item_destroy", "use_item_destroy", string.Empty, string.Empty, "banana", deleteGimicCount, null, 0, null, 0L);
			}
			if (Singleton<GameSystem>.Instance.GetUserData().IsFirstPlay)
			{
				Singleton<TapjoyManager>.Instance.Tracking("stage", "stage-total", base.name, Singleton<GameSystem>.Instance.GetGameRecordData().GetContinueTotalCount().ToString(), base.name, 0, null, 0, null, 0L);
				Singleton<GameSystem>.Instance.GetUserData().IsFirstPlay = false;
			}
			Singleton<ViewControllerManager>.Instance.ScoreViewController.SendScore();
			this.ChangeState(ResultViewController.STATE.SEND_KPI_LOOP);
			break;
		}
		case ResultViewController.STATE.SEND_KPI_LOOP:
			this.ChangeState(ResultViewController.STATE.DELETE_SAVE_DATA_INIT);
			break;
		case ResultViewController.STATE.DELETE_SAVE_DATA_INIT:
			// Saved game data is deleted only after tracking and score sending, as the last step
			// before FINISH.
			Singleton<PlayerPrefsManager>.Instance.DeleteGameData();
			this.ChangeState(ResultViewController.STATE.DELETE_SAVE_DATA_LOOP);
			break;
		case ResultViewController.STATE.DELETE_SAVE_DATA_LOOP:
			this.ChangeState(ResultViewController.STATE.FINISH);
			break;
		}
	}

	public void OnClickHomeButton()
	{
		// Ignores presses, including back-key presses routed here, until the whole sequence has
		// finished.
		if (this.m_State != ResultViewController.STATE.FINISH)
		{
			return;
		}
		int currentTotalStageNum = Singleton<StageManager>.Instance.GetCurrentTotalStageNum();
		string event_id = string.Format("stage-{0}", currentTotalStageNum);
		Singleton<TapjoyManager>.Instance.Tracking("result", "result-stage", event_id, null, 0L);
		Singleton<GameSystem>.Instance.SaveUserData();
		bool isShowTutorial = false;
		// The tutorial is offered only within the first three plays and only if the max stage is
		// still 1. Play count 2 with max stage 1 offers it; max stage 4 goes straight home.
		if (Singleton<GameSystem>.Instance.GetUserRecordData().TotalPlayCount <= 3)
		{
			isShowTutorial = true;
			if (Singleton<GameSystem>.Instance.GetUserRecordData().MaxStage > 1)
			{
				isShowTutorial = false;
			}
		}
		if (isShowTutorial)
		{
			// Accepting starts the tutorial through the Init callback and sets IsHelpTutorial;
			// declining goes home as usual.
			Singleton<DialogManager>.Instance.MessageDialogViewController.ShowDialogForTutorial(delegate
			{
				this.m_CallbackTutorialStart.Invoke();
				Singleton<TutorialManager>.Instance.IsHelpTutorial = true;
			}, delegate
			{
				this.GotoHome();
			});
		}
		else
		{
			this.GotoHome();
		}
	}

	private void GotoHome()
	{
		// Clears the back-key callbacks, including the one pushed by Show, before fading out. The
		// home callback runs only after the one-second fade completes.
		Singleton<GameSystem>.Instance.ClearBackKeyCallback();
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		Singleton<FadeManager>.Instance.FadeOut(1f, delegate
		{
			if (this.m_CallbackHome == null)
			{
				return;
			}
			this.m_CallbackHome.Invoke();
		});
	}

	private bool IsShowReview()
	{
		int num = 3;
		// ReviewedTime is read as ticks, and there is no prompt until a calendar month after it.
		DateTime reviewedTime = new DateTime(Singleton<GameSystem>.Instance.GetUserData().ReviewedTime);
		DateTime nextReviewTime = reviewedTime.AddMonths(1);
		if (nextReviewTime > DateTime.Now)
		{
			return false;
		}
		// A rank of 1 or lower never gets a prompt.
		if (this.m_RankObject.GetRank() <= 1)
		{
			return false;
		}
		// Without the later flag, any play count of 3 or more qualifies. With it, only every
		// seventh play counted from 3 qualifies: count 10 gives 7, which divides by 7, so it
		// shows; count 11 gives 8 and does not.
		if (!Singleton<GameSystem>.Instance.GetUserData().IsLaterReview)
		{
			if (Singleton<GameSystem>.Instance.GetUserRecordData().TotalPlayCount < num)
			{
				return false;
			}
		}
		else
		{
			num = Singleton<GameSystem>.Instance.GetUserRecordData().TotalPlayCount - num;
			if (num % 7 != 0)
			{
				return false;
			}
		}
		return true;
	}

	private int GetResultIconId()
	{
		// Collects every icon the run qualifies for, then returns one of them at random.
		List<int> list = new List<int>();
		// Rank maps to one base icon: 1 to 1, 2–3 to 2, 4–5 to 3, 6 to 4; any other rank adds
		// none.
		switch (this.m_RankObject.GetRank())
		{
		case 1:
			list.Add(1);
			break;
		case 2:
		case 3:
			list.Add(2);
			break;
		case 4:
		case 5:
			list.Add(3);
			break;
		case 6:
			list.Add(4);
			break;
		}
		// Each threshold that is met adds one more candidate, icons 5 through 17.
		GameRecordData gameRecordData = Singleton<GameSystem>.Instance.GetGameRecordData();
		int useGimicTotalCount = gameRecordData.GetUseGimicTotalCount(101);
		if (useGimicTotalCount >= 100)
		{
			list.Add(5);
		}
		useGimicTotalCount = gameRecordData.GetUseGimicTotalCount(102);
		if (useGimicTotalCount >= 30)
		{
			list.Add(6);
		}
		useGimicTotalCount = gameRecordData.GetUseGimicTotalCount(103);
		if (useGimicTotalCount >= 25)
		{
			list.Add(7);
		}
		useGimicTotalCount = gameRecordData.GetUseGimicTotalCount(104);
		if (useGimicTotalCount >= 25)
		{
			list.Add(8);
		}
		useGimicTotalCount = gameRecordData.GetDeadNpcByBeat(2);
		if (useGimicTotalCount >= 80)
		{
			list.Add(9);
		}
		useGimicTotalCount = gameRecordData.GetDeadNpcByBeat(4);
		if (useGimicTotalCount >= 40)
		{
			list.Add(10);
		}
		useGimicTotalCount = gameRecordData.GetDeadNpcByBeat(3);
		if (useGimicTotalCount >= 30)
		{
			list.Add(11);
		}
		useGimicTotalCount = gameRecordData.GetDeadNpcByBeat(5);
		if (useGimicTotalCount >= 15)
		{
			list.Add(12);
		}
		useGimicTotalCount = gameRecordData.GetDeadNpcByBeat(7);
		if (useGimicTotalCount >= 15)
		{
			list.Add(13);
		}
		// Icons 14 and 15 need at least five item NPCs deployed and an equal dead count for that
		// id. For example, 5 deployed with 5 dead of id 1001 qualifies, but 5 deployed with 4 dead
		// does not.
		if (gameRecordData.GetDeployItemNpc() >= 5 && gameRecordData.GetNpcDeadCount(1001) == gameRecordData.GetDeployItemNpc())
		{
			list.Add(14);
		}
		if (gameRecordData.GetDeployHeartItemNpc() >= 5 && gameRecordData.GetNpcDeadCount(1002) == gameRecordData.GetDeployHeartItemNpc())
		{
			list.Add(15);
		}
		useGimicTotalCount = gameRecordData.GetDestroyNpcVehicleCount(2);
		if (useGimicTotalCount >= 15)
		{
			list.Add(16);
		}
		useGimicTotalCount = gameRecordData.GetNpcDeadCount(4);
		if (useGimicTotalCount >= 50)
		{
			list.Add(17);
		}
		// Random.Range with int arguments excludes the upper bound, so every candidate is equally
		// likely; candidates {2, 6} give each a one-in-two chance.
		int index = UnityEngine.Random.Range(0, list.Count);
		return list[index];
	}

	private void ShowReviewDialog()
	{
		Singleton<DialogManager>.Instance.ReviewDialogViewController.Show();
	}

	public void OnClickShareButton()
	{
		if (this.m_State != ResultViewController.STATE.FINISH)
		{
			return;
		}
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		// Picks the same file that SAVE_SCREEN_SHOT_INIT captured, resolved under
		// persistentDataPath.
		string file = Singleton<GameSystem>.Instance.GetScreenShotFileName();
		if (this.m_IsNewRecord)
		{
			file = Singleton<GameSystem>.Instance.GetScreenShotFileNameForNewRecord();
		}
		string imagePath = Application.persistentDataPath + "/" + file;
		int score = Singleton<ViewControllerManager>.Instance.ScoreViewController.GetScore();
		// The caption is a localized format string with the score as {0}, followed by a tag and,
		// on a new line, the public result link.
		string message = string.Format(MasterData.TextResources.GetByKey("RESULT_SHARE_TITLE"), score);
		message += " #trapdagang";
		message += string.Format("\n{0}", Singleton<GameSystem>.Instance.GetIntentPublicUrlForResult());
		Singleton<ShareManager>.Instance.Share(message, imagePath, Singleton<GameSystem>.Instance.GetIntentPublicUrlForResult(), string.Empty);
		// The share tracking event is sent from the close callback, not when the share call is
		// made.
		Singleton<ShareManager>.Instance.CallSetCloseCallback(delegate
		{
			Singleton<TapjoyManager>.Instance.Tracking("share", "share-total", "intent", "result", 0L);
		});
	}

	public void OnClickFBButton()
	{
		if (this.m_State != ResultViewController.STATE.FINISH)
		{
			return;
		}
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		// Without a network connection, shows an error and stops before any tracking or upload.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Singleton<DialogManager>.Instance.MessageDialogViewController.ShowNetworkError(null);
			return;
		}
		Singleton<TapjoyManager>.Instance.Tracking("share", "share-total", "facebook", null, 0L);
		// The loading indicator covers the upload and is hidden first thing in the upload
		// callback, whatever the result.
		Singleton<LoadingManager>.Instance.Show();
		string file = Singleton<GameSystem>.Instance.GetScreenShotFileName();
		if (this.m_IsNewRecord)
		{
			file = Singleton<GameSystem>.Instance.GetScreenShotFileNameForNewRecord();
		}
		Singleton<S3Manager>.Instance.PostObject(Singleton<GameSystem>.Instance.GetS3KeyName(), file, delegate(bool isSuccess)
		{
			Singleton<LoadingManager>.Instance.Hide();
			int score = Singleton<ViewControllerManager>.Instance.ScoreViewController.GetScore();
			string caption = string.Format(MasterData.TextResources.GetByKey("RESULT_SHARE_TITLE"), score);
			string message = MasterData.TextResources.GetByKey("RESULT_SHARE_MESSAGE");
			// After a successful upload the post includes the image URL; otherwise the link is
			// shared without an image.
			if (isSuccess)
			{
				Singleton<FacebookManager>.Instance.ShareLink(Singleton<GameSystem>.Instance.GetAppLink(), Singleton<GameSystem>.Instance.GetImageUrl(), caption, message);
			}
			else
			{
				Singleton<FacebookManager>.Instance.ShareLinkNotImage(Singleton<GameSystem>.Instance.GetAppLink(), caption, message);
			}
		});
	}

	public void OnClickEveryPlayShare()
	{
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		Singleton<EveryplayManager>.Instance.ShowShare(Singleton<ViewControllerManager>.Instance.ScoreViewController.GetScore());
		Singleton<TapjoyManager>.Instance.Tracking("share", "share-total", "video", "result", 0L);
	}

	/// <summary>
	/// Each _INIT state does its work once and moves to its _LOOP state, which either waits for a
	/// condition or passes straight on next frame. NONE and FINISH have no case, so Update does
	/// nothing in them.
	/// </summary>
	public enum STATE
	{
		NONE,
		SAVE_USER_DATA_INIT,
		SAVE_USER_DATA_LOOP,
		SHOW_PARAM_INIT,
		SHOW_PARAM_LOOP,
		SHOW_RESULT_INIT,
		SHOW_RESULT_LOOP,
		VALUE_COUNT_INIT,
		VALUE_COUNT_LOOP,
		SHOW_RANK_INIT,
		SHOW_RANK_LOOP,
		SHOW_HEART_INIT,
		SHOW_HEART_LOOP,
		SAVE_SCREEN_SHOT_INIT,
		SAVE_SCREEN_SHOT_LOOP,
		SHOW_REVIEW_INIT,
		SHOW_REVIEW_LOOP,
		SEND_KPI_INIT,
		SEND_KPI_LOOP,
		DELETE_SAVE_DATA_INIT,
		DELETE_SAVE_DATA_LOOP,
		FINISH
	}
}
