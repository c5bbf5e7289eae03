/*
 * Drives the title screen as a state machine advanced one step per frame by Update: it hides debug
 * buttons, stamps the login time, sets up the title controllers, fades in, logs into Game Center
 * and loads scores. Only after that does it reach AVAILABLE_GAME_START, the one state in which the
 * two start handlers react. Each handler fades out, prepares GameSystem and StageManager for a new
 * or resumed game, and sets FINISH for the owner to poll through IsFinish.
 */
using UnityEngine;
using MasterData;

public class TopView : MonoBehaviour
{
	#region Serialize Properties
	
	[SerializeField]
	private GameObject m_DebugButton;

	[SerializeField]
	private GameObject m_DebugStageSelectButton;

	#endregion

	#region Properties
	
	private STATE m_State;

	#endregion

	#region Enum

	public enum STATE
	{
		NONE = 0,
		SET_VERSION_INIT,
		SET_VERSION_LOOP,
		SET_LOGIN_INIT,
		SET_LOGIN_LOOP,
		TOP_INIT,
		TOP_LOOP,
		LOGIN_GAMECENTER_INIT,
		LOGIN_GAMECENTER_LOOP,
		AVAILABLE_GAME_START,
		FINISH,
	}

	#endregion

	/// <summary>
	/// Init must run before Update, since it sets the first state and the back-key handler. The
	/// handler does nothing while a fade or loading screen is showing; otherwise it asks before
	/// quitting the application.
	/// </summary>
	public void Init()
	{
		Singleton<GameSystem>.Instance.Resume();
		Singleton<SoundManager>.Instance.PlayBGM(BGMLIST.TOP);
		ChangeState(STATE.SET_VERSION_INIT);
		Singleton<GameSystem>.Instance.PushBackKeyCallback(() =>
		{
			if (Singleton<FadeManager>.Instance.IsFade())
			{
				return; 
			}

			if (Singleton<LoadingManager>.Instance.IsShow()) 
			{
				return; 
			}
			
			string message = TextResources.GetByKey("ANDROID_BACK_KEY_GAME_QUIT_MESSAGE");
			Singleton<DialogManager>.Instance.MessageDialogViewController.ShowOneButtonDialog(message, () =>
			{
				Application.Quit();
			}, null);			
		}
		);
	}

	// Update is called once per frame
	void Update()
	{
		switch (m_State)
		{
			case STATE.SET_VERSION_INIT:
				m_DebugButton.gameObject.SetActive(false);
				m_DebugStageSelectButton.gameObject.SetActive(false);
                ChangeState(STATE.SET_VERSION_LOOP);
				break;

			case STATE.SET_VERSION_LOOP:
				ChangeState(STATE.SET_LOGIN_INIT);
				break;

			case STATE.SET_LOGIN_INIT:
				Singleton<GameSystem>.Instance.GetUserData().LoginTime = TimeUtil.GetNowUnixTimeStamp();
				ChangeState(STATE.SET_LOGIN_LOOP);
				break;

			case STATE.SET_LOGIN_LOOP:
				ChangeState(STATE.TOP_INIT);
				break;

			// Button callbacks StartStage and LoadStartStage are wired here. Game Center login
			// starts only after the fade-in completes, and TOP_LOOP idles until then.
			case STATE.TOP_INIT:
				Singleton<ViewControllerManager>.Instance.TopButtonViewController.Init(StartStage, LoadStartStage);
				Singleton<ViewControllerManager>.Instance.TopJewelVeiwController.Init();
				Singleton<ViewControllerManager>.Instance.TopBackGroundViewController.Init();
				Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.Init();
				Singleton<ViewControllerManager>.Instance.TopRankViewController.Init();
				Singleton<ViewControllerManager>.Instance.TopHighScoreViewController.Init();

				Singleton<LoadingManager>.Instance.Hide();
				Singleton<FadeManager>.Instance.FadeIn(1f, () =>
				{
					Singleton<ViewControllerManager>.Instance.TopBackGroundViewController.StartNpcs();
					Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.StartSetup();
					ChangeState(STATE.LOGIN_GAMECENTER_INIT);
				});
				ChangeState(STATE.TOP_LOOP);
				break;

			case STATE.TOP_LOOP:
				break;

			case STATE.LOGIN_GAMECENTER_INIT:

				Singleton<GameCenterManager>.Instance.Init();
				Singleton<GameCenterManager>.Instance.LoadScores();
    			Singleton<GameCenterManager>.Instance.SetCallbackLoadScore((rank) =>
				{
				    Singleton<ViewControllerManager>.Instance.TopRankViewController.SetRank(rank);
				});

				ChangeState(STATE.LOGIN_GAMECENTER_LOOP);

				break;

			// After the notice placement load is requested, starting a game is allowed.
			case STATE.LOGIN_GAMECENTER_LOOP:

				Singleton<TapjoyManager>.Instance.LoadNoticePlacement();

				ChangeState(STATE.AVAILABLE_GAME_START);
				break;
		}
	}

	/// <summary>
	/// Starting stage 9001 turns tutorial mode on, and if tutorial mode is already on any requested
	/// stage is replaced by 9001. An open help dialog is closed before a fresh game record and
	/// stage are set up.
	/// </summary>
	void StartStage(int stageId)
	{
		if (m_State != STATE.AVAILABLE_GAME_START)
		{
			return;
		}

		Singleton<FadeManager>.Instance.FadeOut(1f, () => 
        {
			if (stageId == 9001)
			{
				Singleton<GameSystem>.Instance.IsTutorial = true;
			}

			if (Singleton<GameSystem>.Instance.IsTutorial)
			{
				Singleton<TutorialManager>.Instance.Init();
				stageId = 9001;
			}

			if (Singleton<DialogManager>.Instance.HelpDialogViewController.IsShow())
			{
				Singleton<DialogManager>.Instance.HelpDialogViewController.Hide();
			}
			Singleton<GameSystem>.Instance.CreateGameRecordData();
			Singleton<GameSystem>.Instance.Reset(false);
			Singleton<StageManager>.Instance.Init(stageId);
			Singleton<StageManager>.Instance.ResetOnNextStage();

			Singleton<GameSystem>.Instance.GetGameRecordData().ResetClearStageCount();

			ChangeState(STATE.FINISH);
		});
	}

	/// <summary>
	/// Continues a saved game from the stage id and stage number in the stored game record, with
	/// life set for loaded data and the load-continue flag on.
	/// </summary>
	void LoadStartStage()
	{
		if (m_State != STATE.AVAILABLE_GAME_START)
		{
			return;
		}

		Singleton<FadeManager>.Instance.FadeOut(1f, () => 
		{
			Singleton<GameSystem>.Instance.Reset(false);
			Singleton<GameSystem>.Instance.IsLoadDataContinue = true;
			Singleton<GameSystem>.Instance.SetLifeCountForLoadData();
			Singleton<StageManager>.Instance.InitLoadStart( Singleton<GameSystem>.Instance.GetGameRecordData().m_StageId,
			                                                Singleton<GameSystem>.Instance.GetGameRecordData().m_StageNum
			);
			Singleton<StageManager>.Instance.ResetOnNextStage();

			Singleton<GameSystem>.Instance.GetGameRecordData().ResetClearStageCount();

			ChangeState(STATE.FINISH);
		});
	}

	void ChangeState(STATE state)
	{
		m_State = state;
	}

	public bool IsFinish()
	{
		return m_State == STATE.FINISH;
	}

    public void OnClickDebugMenu()
	{
	}
}
