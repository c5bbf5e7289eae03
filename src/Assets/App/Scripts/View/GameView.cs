/*
 * Runs one play session as a state machine that Update advances: setup, map load, item purchase,
 * start animation, play, then stage change, game over, quit or save-and-quit. Each step is usually
 * an INIT state that does the work once and a LOOP state that waits; most transitions happen on
 * the next frame. Some transitions come from callbacks: fades, dialogs, and methods handed to
 * other view controllers, such as GameContinue and GameQuitResult. The fields m_State,
 * m_IsNewStart and m_Time are shared across frames. Init must be called to start a session, and
 * IsFinish lets the owner poll for its end.
 */
using System;
using UnityEngine;
using MasterData;

public class GameView : MonoBehaviour
{
	#region Enum

	/// <summary>
	/// Pairs of INIT/LOOP states; INIT states act once and move on, LOOP states poll or idle until
	/// something moves them.
	/// </summary>
	public enum STATE
	{
		NONE = 0,
		SETUP_STAGE_INIT,
		SETUP_STAGE_LOOP,
		SETUP_CONTINUE_INIT,
		SETUP_CONTINUE_LOOP,
		SETUP_NEXT_STAGE_INIT,
		SETUP_NEXT_STAGE_LOOP,
		LOAD_MAP_INIT,
		LOAD_MAP_LOOP,
		SETUP_MAP_INIT,
		SETUP_MAP_LOOP,
		BUY_GIMIC_INIT,
		BUY_GIMIC_LOOP,
		SAVE_USER_DATA_INIT,
		SAVE_USER_DATA_LOOP,
		GAME_START_INIT,
		GAME_START_LOOP,
		GAME_PLAY_INIT,
		GAME_PLAY_LOOP,
		GAME_CHANGE_STAGE_INIT,
		GAME_CHANGE_STAGE_LOOP,
		GAME_END_INIT,
		GAME_END_LOOP,
		GAME_OVER_INIT,
		GAME_OVER_LOOP,
		GAME_QUIT_INIT,
		GAME_QUIT_LOOP,
		GAME_SAVE_AND_QUIT_INIT,
		GAME_SAVE_AND_QUIT_LOOP,
		FINISH,
	}

	#endregion

	#region Serialize Properties

	[SerializeField]
	private GameObject m_DebugButton;

	[SerializeField]
	private GameObject m_DebugAchievementButton;

	#endregion

	#region Properties

	private STATE m_State;
	/// <summary>
	/// True for the first stage of a session; GameNextStage and GameContinue clear it, so later
	/// stages skip the fade-in, item purchase and start animation.
	/// </summary>
	private bool m_IsNewStart = true;
	/// <summary>
	/// Seconds accumulated in LOAD_MAP_LOOP; reset to 0 once the 0.5 second wait has passed.
	/// </summary>
	private float m_Time;

	#endregion

	/// <summary>
	/// Losing focus during active, unpaused play opens the in-game menu and forces landscape-left;
	/// in any other state, or when already paused, nothing happens.
	/// </summary>
	private void OnApplicationFocus(bool focus)
	{
		if (!focus)
		{
			if (m_State != STATE.GAME_PLAY_LOOP)
				return;

			if (Singleton<GameSystem>.Instance.IsPause())
				return;

			Singleton<ViewControllerManager>.Instance.GimicSelectViewController.Reset();
			Singleton<ViewControllerManager>.Instance.GimicSelectViewController.OnClickMenu();
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}        
	}

	/// <summary>
	/// Restarts the session from SETUP_STAGE_INIT with a fresh new-start flag and timer.
	/// GameTutorialStart also calls it to rerun setup for the tutorial stage.
	/// </summary>
	public void Init()
	{
		m_Time = 0;
		m_IsNewStart = true;
		Singleton<SoundManager>.Instance.StopBGM();
		ChangeState(STATE.SETUP_STAGE_INIT);
		// Back-key handlers from the previous screen are dropped; GAME_START_INIT pushes the
		// in-game handler later.
		Singleton<GameSystem>.Instance.ClearBackKeyCallback();

		m_DebugButton.SetActive(false);
		m_DebugAchievementButton.SetActive(false);
	}

	// Update is called once per frame
	void Update()
	{
		switch (m_State)
		{
			case STATE.SETUP_STAGE_INIT:
				Singleton<GameSystem>.Instance.Resume();
				Singleton<ViewControllerManager>.Instance.MapCursorViewController.Init();
				Singleton<ViewControllerManager>.Instance.MapGimicViewController.Init();
				Singleton<ViewControllerManager>.Instance.MapGimicBeatViewController.Init();
				Singleton<ViewControllerManager>.Instance.MapBackGroundViewController.Init();
				Singleton<ViewControllerManager>.Instance.GameStartViewController.Init();
				// GameContinue and GameQuitResult are the game-over screen's continue and quit
				// actions.
				Singleton<ViewControllerManager>.Instance.GameOverViewController.Init(GameContinue, GameQuitResult);
				Singleton<ViewControllerManager>.Instance.ScoreViewController.Init();
				// When resuming saved data, the score and selected items come from the stored game
				// record rather than starting empty.
				if (Singleton<GameSystem>.Instance.IsLoadDataContinue)
				{
					Singleton<ViewControllerManager>.Instance.ScoreViewController.InitLoadGameData(Singleton<GameSystem>.Instance.GetGameRecordData().m_Score);
				}

				Singleton<ViewControllerManager>.Instance.LifeViewController.Init();
				Singleton<ViewControllerManager>.Instance.GimicSelectViewController.Init(GameQuit);
				if (Singleton<GameSystem>.Instance.IsLoadDataContinue)
				{
					Singleton<ViewControllerManager>.Instance.GimicSelectViewController.InitLoadGameData();
				}

				Singleton<ViewControllerManager>.Instance.MissEffectViewController.Init();
				Singleton<ViewControllerManager>.Instance.ScoreEffectViewController.Init();
				Singleton<ViewControllerManager>.Instance.ComboViewController.Init();
				Singleton<ViewControllerManager>.Instance.GimicGetEffectViewController.Init();
				Singleton<ViewControllerManager>.Instance.NpcViewController.Init();
				// GameTutorialStart is handed to the result screen so the tutorial can be replayed
				// from there.
				Singleton<ViewControllerManager>.Instance.ResultViewController.Init(GameTutorialStart);
				Singleton<ViewControllerManager>.Instance.StageWaveViewController.Init();
				Singleton<ViewControllerManager>.Instance.FastForwardViewController.Init();
				Singleton<ViewControllerManager>.Instance.UseGimicDescriptionViewController.Init();
				Singleton<ViewControllerManager>.Instance.RecordingViewController.Init();
				Singleton<DialogManager>.Instance.PauseDialog.Init(GameSaveAndQuit);
				Singleton<EveryplayManager>.Instance.Reset();

				ChangeState(STATE.SETUP_STAGE_LOOP);
				break;

			case STATE.SETUP_STAGE_LOOP:
				ChangeState(STATE.LOAD_MAP_INIT);
				break;

			// Continue after a game over: refills life, resets NPCs, score and cleared-stage
			// count, then goes straight to the start sequence without reloading the map.
			case STATE.SETUP_CONTINUE_INIT:
				Singleton<ViewControllerManager>.Instance.GameOverViewController.Init(GameContinue, GameQuitResult);
				Singleton<ViewControllerManager>.Instance.LifeViewController.Init();
				Singleton<ViewControllerManager>.Instance.NpcViewController.NpcResetForContinue();
				Singleton<ViewControllerManager>.Instance.ScoreViewController.ResetScore();
				Singleton<ViewControllerManager>.Instance.FastForwardViewController.SetActive(true);
				Singleton<GameSystem>.Instance.GetGameRecordData().ResetClearStageCount();

				ChangeState(STATE.SETUP_CONTINUE_LOOP);
				break;

			case STATE.SETUP_CONTINUE_LOOP:
				ChangeState(STATE.GAME_START_INIT);
				break;
			
			case STATE.LOAD_MAP_INIT:
				Singleton<ViewControllerManager>.Instance.MapViewController.Init();
				// The new-start flag tells the map controller whether this is the first stage or a
				// following one.
				Singleton<ViewControllerManager>.Instance.MapViewController.LoadMapData(m_IsNewStart);
				Singleton<ViewControllerManager>.Instance.MapBackGroundViewController.LoadMapBackground();

				if (Singleton<GameSystem>.Instance.IsLoadDataContinue) 
				{
					Singleton<ViewControllerManager>.Instance.MapGimicViewController.SetGuardForLoadGameData();
				}

				ChangeState(STATE.LOAD_MAP_LOOP);
				break;

			// The first stage deploys at once; later stages wait 0.5 seconds (about 30 frames at
			// 60 fps) and save the game record first.
			case STATE.LOAD_MAP_LOOP:
				if (m_IsNewStart)
				{
					ChangeState(STATE.SETUP_MAP_INIT);
				}
				else
				{
					m_Time += Time.deltaTime;
					if (m_Time >= 0.5f)
					{
						m_Time = 0;
						Singleton<GameSystem>.Instance.SaveGameRecordData();
						ChangeState(STATE.SETUP_NEXT_STAGE_INIT);
					}
				}
				break;

			case STATE.SETUP_NEXT_STAGE_INIT:
				// BGM is picked by stage parity and remaining life. For example, a total stage
				// number of 4 with one life plays GAME_2_2, and 5 with two lives plays GAME_1_1.
				int totalStageNum = Singleton<StageManager>.Instance.GetCurrentTotalStageNum();
				if (totalStageNum % 2 == 0)
				{
					if (Singleton<GameSystem>.Instance.GetLifeCount() == 1)
					{
						Singleton<SoundManager>.Instance.PlayBGM(BGMLIST.GAME_2_2);
					}
					else
					{
						Singleton<SoundManager>.Instance.PlayBGM(BGMLIST.GAME_1_2);
					}
				}
				else
				{
                    if (Singleton<GameSystem>.Instance.GetLifeCount() == 1)
                    {
                        Singleton<SoundManager>.Instance.PlayBGM(BGMLIST.GAME_2_1);
                    }
                    else
                    {
                        Singleton<SoundManager>.Instance.PlayBGM(BGMLIST.GAME_1_1);
                    }
				}

				Singleton<ViewControllerManager>.Instance.MapBackGroundViewController.StartAnimation();
				Singleton<ViewControllerManager>.Instance.MapGimicViewController.AllDisappearOnly();
				Singleton<ViewControllerManager>.Instance.NpcViewController.Reset();
				Singleton<ViewControllerManager>.Instance.MapGimicBeatViewController.Init();
				Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetSelectObjects();
				Singleton<ViewControllerManager>.Instance.StageWaveViewController.Init();
				Singleton<ViewControllerManager>.Instance.ScoreViewController.SendScore();

				Singleton<GameSystem>.Instance.SaveUserRecordData();

				ChangeState(STATE.SETUP_NEXT_STAGE_LOOP);
				break;

			// Holds here until the background animation from SETUP_NEXT_STAGE_INIT finishes, then
			// resets the stage manager for the new stage.
			case STATE.SETUP_NEXT_STAGE_LOOP:
				if (!Singleton<ViewControllerManager>.Instance.MapBackGroundViewController.IsFinished())
					return;

				ChangeState(STATE.SETUP_MAP_INIT);
				Singleton<StageManager>.Instance.ResetOnNextStage();
				break;

			case STATE.SETUP_MAP_INIT:
				Singleton<ViewControllerManager>.Instance.MapViewController.DeployMapPieceObjects();
				Singleton<ViewControllerManager>.Instance.MapViewController.DeployBeatGimic(false);

				// Only the first stage fades in and may show the purchase dialog; later stages go
				// straight to play.
				if (m_IsNewStart)
				{
					if (Singleton<GameSystem>.Instance.IsTutorial)
					{
						Singleton<ViewControllerManager>.Instance.NpcViewController.DeployNpcObjectForTutorial();			
					}

					// Inside the callback, later assignments override earlier ones: the tutorial
					// goes to GAME_START_INIT, a loaded save goes to SAVE_USER_DATA_INIT, and only
					// a fresh non-tutorial start stays on BUY_GIMIC_INIT.
					Singleton<FadeManager>.Instance.FadeIn(1f, () =>
					{
						ChangeState(STATE.BUY_GIMIC_INIT);

						if (Singleton<GameSystem>.Instance.IsTutorial)
						{
							ChangeState(STATE.GAME_START_INIT);
						}
						else if (Singleton<GameSystem>.Instance.IsLoadDataContinue)
						{
							ChangeState(STATE.SAVE_USER_DATA_INIT);
						}
					});
					ChangeState(STATE.SETUP_MAP_LOOP);
				}
				else
				{
					ChangeState(STATE.GAME_PLAY_INIT);	
				}

				break;

			// Idle state; leaving it relies on the fade-in callback above.
			case STATE.SETUP_MAP_LOOP:
				break;

			case STATE.BUY_GIMIC_INIT:
				// For the first three plays (count 0, 1, 2), a message from key
				// ITEM_BUY_FREE_MESSAGE_1 to _3 is shown before the purchase dialog, and every
				// item is free.
				int playCount = Singleton<GameSystem>.Instance.GetUserRecordData().TotalPlayCount;
				if(playCount < 3)
				{
					string key = string.Format("ITEM_BUY_FREE_MESSAGE_{0}", playCount + 1);
					string freeMessage = TextResources.GetByKey(key);

					Singleton<DialogManager>.Instance.MessageDialogViewController.ShowOneButtonDialog(freeMessage, () => 
					{
						// First callback confirms the purchase and continues to saving; second
						// cancels the session, fading out to FINISH.
						Singleton<DialogManager>.Instance.ItemBuyDialog.Init(
							() => 
							{
								Singleton<GameSystem>.Instance.PopBackKeyCallback();
								Singleton<DialogManager>.Instance.ItemBuyDialog.SetBuyItem();
								ChangeState(STATE.SAVE_USER_DATA_INIT);
							}, 
							() =>
							{
								Singleton<GameSystem>.Instance.Resume();
								Singleton<FadeManager>.Instance.FadeOut(1f, () =>
								{
									ChangeState(STATE.FINISH);
								});
							}
						);
						
						Singleton<DialogManager>.Instance.ItemBuyDialog.AllSetFree();
						Singleton<DialogManager>.Instance.ItemBuyDialog.Show();
					});
				}
				else
				{
					Singleton<DialogManager>.Instance.ItemBuyDialog.Init(
						() => 
						{
							Singleton<GameSystem>.Instance.PopBackKeyCallback();
							Singleton<DialogManager>.Instance.ItemBuyDialog.SetBuyItem();
							ChangeState(STATE.SAVE_USER_DATA_INIT);
						}, 
						() =>
						{
							Singleton<GameSystem>.Instance.Resume();
							Singleton<FadeManager>.Instance.FadeOut(1f, () =>
								{
									ChangeState(STATE.FINISH);
								});
						}
					);
					Singleton<DialogManager>.Instance.ItemBuyDialog.Show();
				}
				ChangeState(STATE.BUY_GIMIC_LOOP);
				break;

			// Idle; the purchase dialog callbacks move the state on.
			case STATE.BUY_GIMIC_LOOP:
				break;

			case STATE.SAVE_USER_DATA_INIT:
				ChangeState(STATE.SAVE_USER_DATA_LOOP);
				break;

			// Waits until the purchase dialog is closed before saving user data and starting.
			case STATE.SAVE_USER_DATA_LOOP:
				if (Singleton<DialogManager>.Instance.ItemBuyDialog.IsShow())
					return;

				Singleton<GameSystem>.Instance.SaveUserData();
				ChangeState(STATE.GAME_START_INIT);
				break;

			case STATE.GAME_START_INIT:
				Singleton<GameSystem>.Instance.GameStartTimer();
				// During play the back key opens the menu; in the tutorial it skips the tutorial
				// and removes itself.
				Singleton<GameSystem>.Instance.PushBackKeyCallback(() =>
				{
					if (!Singleton<GameSystem>.Instance.IsTutorial)
					{					
						Singleton<ViewControllerManager>.Instance.GimicSelectViewController.OnClickMenu();
					}
					else
					{
						Singleton<ViewControllerManager>.Instance.GimicSelectViewController.OnClickTutorialSkip();						
						Singleton<GameSystem>.Instance.PopBackKeyCallback();
					}
				});

				// Only the first stage plays the start animation, and its BGM starts when that
				// animation ends.
				if (m_IsNewStart)
				{
					Singleton<ViewControllerManager>.Instance.GameStartViewController.StartAnimation(() => 
					{
						Singleton<SoundManager>.Instance.PlayBGM(BGMLIST.GAME_1_1);
					});
				}
				ChangeState(STATE.GAME_START_LOOP);
				break;

			// A new start waits for the start animation; a later stage or a continue moves on at
			// once.
			case STATE.GAME_START_LOOP:
				if (m_IsNewStart)
				{
					if(Singleton<ViewControllerManager>.Instance.GameStartViewController.IsFinished())
					{
						ChangeState(STATE.GAME_PLAY_INIT);	
					}							
				}
				else
				{
					ChangeState(STATE.GAME_PLAY_INIT);
					break;
				}

				break;
					
			// The tutorial runs scripted NPCs and hides the fast-forward message; normal play
			// deploys NPCs and shows the item description for continue or normal play.
			case STATE.GAME_PLAY_INIT:
				if (Singleton<GameSystem>.Instance.IsTutorial)
				{
					Singleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.STATE.START_INIT);
					Singleton<ViewControllerManager>.Instance.NpcViewController.StartTutorialNpcs();
					Singleton<ViewControllerManager>.Instance.FastForwardViewController.SetActive(true);
					Singleton<ViewControllerManager>.Instance.FastForwardViewController.HideMessage();
				}
				else
				{
					Singleton<ViewControllerManager>.Instance.NpcViewController.DeployNpcObject();
					Singleton<ViewControllerManager>.Instance.FastForwardViewController.SetActive(true);
					Singleton<ViewControllerManager>.Instance.UseGimicDescriptionViewController.Show(Singleton<GameSystem>.Instance.IsContinue);
					Singleton<ViewControllerManager>.Instance.FastForwardViewController.ShowMessage();
				}

				Singleton<StageManager>.Instance.StartElapseTimer();
                Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableTouch(true);

				ChangeState(STATE.GAME_PLAY_LOOP);
				break;

			// Game over is checked first, so it takes precedence over a finished stage in the same
			// frame.
			case STATE.GAME_PLAY_LOOP:
				if (Singleton<GameSystem>.Instance.IsGameOver())
				{
					Singleton<ViewControllerManager>.Instance.GameEffectViewController.Init();
					
					ChangeState(STATE.GAME_OVER_INIT);
				}
				else if (Singleton<StageManager>.Instance.IsOnNextStage())
				{					
					// Stage change waits until every NPC has finished; outside the tutorial it
					// also waits for the item-get animation.
					if (!Singleton<ViewControllerManager>.Instance.NpcViewController.IsFinishAllNpc())
					{
						return;
					}

					if (Singleton<GameSystem>.Instance.IsTutorial)
					{
						//Tutorialは途中で誰かは必ず失敗するのでターン経過時間を止める
						Singleton<StageManager>.Instance.StopElapseTimer();						
						
						ChangeState(STATE.GAME_END_INIT);
					}
					else
					{
						if ( Singleton<ViewControllerManager>.Instance.GimicGetEffectViewController.IsAnimation() )
						{
							return;
						}
						
						Singleton<StageManager>.Instance.StopElapseTimer();

						Singleton<ViewControllerManager>.Instance.UseGimicDescriptionViewController.Hide();

						GameNextStage();
					}
				}
				break;
					
			case STATE.GAME_END_INIT:
				// Finishing a tutorial stage shows the lose-a-heart step, and GAME_END_LOOP quits
				// once the tutorial reports it is done.
				if (Singleton<GameSystem>.Instance.IsTutorial)
				{
					Singleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.STATE.DECREASE_HEART_INIT);
				}
				ChangeState(STATE.GAME_END_LOOP);
				break;

			case STATE.GAME_END_LOOP:
				if (Singleton<GameSystem>.Instance.IsTutorial)
				{
					if (Singleton<TutorialManager>.Instance.IsFinishTutorial())
					{
						GameQuit();						
					}
				}
				break;

			case STATE.GAME_OVER_INIT:
				Singleton<ViewControllerManager>.Instance.FastForwardViewController.HideMessage();
				Singleton<GameSystem>.Instance.Resume();
				Singleton<GameSystem>.Instance.SaveUserRecordData();
				Singleton<ViewControllerManager>.Instance.NpcViewController.StopAllNpcAction();
				Singleton<ViewControllerManager>.Instance.GameOverViewController.StartAnimation(false);
				Singleton<ViewControllerManager>.Instance.FastForwardViewController.SetActive(false);	//早送りを非表示
				Singleton<ViewControllerManager>.Instance.UseGimicDescriptionViewController.Hide();
				Singleton<ViewControllerManager>.Instance.GimicGetEffectViewController.Init();

				ChangeState(STATE.GAME_OVER_LOOP);
				break;

			// Idle; the game-over screen's continue or quit callback moves the state on.
			case STATE.GAME_OVER_LOOP:
				break;

			case STATE.GAME_QUIT_INIT:
				Singleton<GameSystem>.Instance.Resume();
				Singleton<ViewControllerManager>.Instance.FastForwardViewController.HideMessage();
				Singleton<ViewControllerManager>.Instance.GameEffectViewController.Init();
				Singleton<ViewControllerManager>.Instance.NpcViewController.StopAllNpcAction();

				ChangeState(STATE.GAME_QUIT_LOOP);

				// Ending the tutorial marks it finished and saves. A first-run tutorial then fades
				// into stage 1; a tutorial opened from help reloads the saved game record and
				// finishes.
				if (Singleton<GameSystem>.Instance.IsTutorial)
				{
					Singleton<GameSystem>.Instance.IsTutorial = false;
					Singleton<TutorialManager>.Instance.SkipTutorial();

					// The jewel count is kept, then the stage-1 start jewels are added before
					// SaveUserData and the value is put back afterwards. For example, 10 jewels
					// plus a start cost of 5 are saved as 15, while memory holds 10 again.
					int jewel = Singleton<GameSystem>.Instance.GetJewel();

					if (!Singleton<TutorialManager>.Instance.IsHelpTutorial)
					{					
						Singleton<FadeManager>.Instance.FadeOut(1f, () =>
						{
							GameStartAfterTutorial();
						});
					
						int gameStartJewel = Singleton<GameSystem>.Instance.CalcGameStartByStageId(1);
						Singleton<GameSystem>.Instance.GetUserData().Jewel += gameStartJewel;
					}
					else
					{
						Singleton<FadeManager>.Instance.FadeOut(1f, () =>
						{
							Singleton<GameSystem>.Instance.LoadGameRecordData();
							ChangeState(STATE.FINISH);
						});					
					}

					// Game Center
					Singleton<GameCenterManager>.Instance.SendTutorialAchievement();
					Singleton<GameSystem>.Instance.GetUserData().IsFinisehdTutorial = true;
					Singleton<GameSystem>.Instance.SaveUserData();

					if (!Singleton<TutorialManager>.Instance.IsHelpTutorial)
					{	
						Singleton<GameSystem>.Instance.GetUserData().Jewel = jewel;					
					}

					// Returning here skips the normal quit path below, which would zero life and
					// show the game-over animation.
					return;
				}

				// A normal quit sets life to zero and plays the game-over animation in quit mode,
				// then waits in GAME_QUIT_LOOP for its callbacks.
				Singleton<GameSystem>.Instance.SaveUserRecordData();
				Singleton<GameSystem>.Instance.SetLifeZero();
				Singleton<ViewControllerManager>.Instance.GameOverViewController.StartAnimation(true);
				Singleton<ViewControllerManager>.Instance.FastForwardViewController.SetActive(false);	//早送りを非表示
				Singleton<ViewControllerManager>.Instance.UseGimicDescriptionViewController.Hide();
				Singleton<ViewControllerManager>.Instance.GimicGetEffectViewController.Init();
						
				break;

			case STATE.GAME_QUIT_LOOP:
				break;

			// Save-and-quit from the pause dialog saves the user record, stops NPCs, and ends the
			// session when the fade-out completes.
			case STATE.GAME_SAVE_AND_QUIT_INIT:
				Singleton<GameSystem>.Instance.Resume();
				Singleton<GameSystem>.Instance.SaveUserRecordData();
				Singleton<ViewControllerManager>.Instance.FastForwardViewController.HideMessage();
				Singleton<ViewControllerManager>.Instance.GameEffectViewController.Init();
				Singleton<ViewControllerManager>.Instance.NpcViewController.StopAllNpcAction();
				
				Singleton<FadeManager>.Instance.FadeOut(1f, () =>
				{
					ChangeState(STATE.FINISH);
				});

				ChangeState(STATE.GAME_QUIT_LOOP);
				break;

			case STATE.GAME_SAVE_AND_QUIT_LOOP:
				break;
		}
	}

	/// <summary>
	/// Called from the result screen. After the fade-out it sets up stage 9001 as the tutorial with
	/// a fresh game record, then restarts the whole session through Init.
	/// </summary>
	void GameTutorialStart()
	{
		Singleton<TutorialManager>.Instance.Init();

		Singleton<FadeManager>.Instance.FadeOut(1f, () =>
		{
			Singleton<GameSystem>.Instance.IsTutorial = true;
			Singleton<GameSystem>.Instance.Reset(false);
			Singleton<GameSystem>.Instance.CreateGameRecordData();
			Singleton<StageManager>.Instance.Init(9001);
			Singleton<StageManager>.Instance.ResetOnNextStage();

			Singleton<GameSystem>.Instance.GetGameRecordData().ResetClearStageCount();

			Init();
		});
	}

	/// <summary>
	/// Starts stage 1 after the first-run tutorial. It jumps to SETUP_STAGE_INIT without calling
	/// Init, so the BGM, m_Time and m_IsNewStart are left as they are.
	/// </summary>
	void GameStartAfterTutorial()
	{
		Singleton<GameSystem>.Instance.Reset(false);
        Singleton<GameSystem>.Instance.CreateGameRecordData();
		Singleton<StageManager>.Instance.Init(1);
		Singleton<StageManager>.Instance.ResetOnNextStage();

		Singleton<GameSystem>.Instance.GetGameRecordData().ResetClearStageCount();

		ChangeState(STATE.SETUP_STAGE_INIT);
	}

	/// <summary>
	/// Picks the next stage. Because it only sets state and the flag, the load itself runs on the
	/// next Update.
	/// </summary>
	void GameNextStage()
	{
		ChangeState(STATE.LOAD_MAP_INIT);

		m_IsNewStart = false;

		// Endless mode picks a random stage from 6 up to Stages.Count() minus 1, since the integer
		// Random.Range excludes its upper bound. With 20 stages, that is 6 to 19.
		if (Singleton<GameSystem>.Instance.IsEndlessMode)
		{
			int start = 6;
			int end = Stages.Count();
		
			int stageId = UnityEngine.Random.Range(start, end);
			Singleton<StageManager>.Instance.Init(stageId);
			return;
		}

		// Moving past the second-to-last index clamps to the last stage and switches to endless
		// mode. With 20 stages, stage 18 becomes 19 and turns endless mode on.
		int stageNum = Singleton<StageManager>.Instance.GetStageNum();
		stageNum += 1;
		if (stageNum >= (Stages.Count() - 1))
		{
			stageNum = Stages.Count() - 1;
			Singleton<GameSystem>.Instance.IsEndlessMode = true; //エンドレスモードに突入
		}

		Singleton<StageManager>.Instance.Init(stageNum);
	}

	/// <summary>
	/// Game-over continue: clears the new-start flag so the start animation is skipped, and plays
	/// the normal-life BGM by stage parity.
	/// </summary>
	void GameContinue()
	{
		m_IsNewStart = false;

		Singleton<GameSystem>.Instance.Reset(true);	//コンテニューの場合は行動回数と持ち込み可能個数をセットする。

		ChangeState(STATE.SETUP_CONTINUE_INIT);

		int totalStageNum = Singleton<StageManager>.Instance.GetCurrentTotalStageNum();
		if (totalStageNum % 2 == 0)
		{
			Singleton<SoundManager>.Instance.PlayBGM(BGMLIST.GAME_1_2);
		}
		else
		{
			Singleton<SoundManager>.Instance.PlayBGM(BGMLIST.GAME_1_1);
		}
	}

	void GameQuit()
	{
		ChangeState(STATE.GAME_QUIT_INIT);
	}

	void GameSaveAndQuit()
	{
		ChangeState(STATE.GAME_SAVE_AND_QUIT_INIT);
	}

	/// <summary>
	/// Quit from the game-over screen ends the session directly with no fade.
	/// </summary>
	void GameQuitResult()
	{
		ChangeState(STATE.FINISH);
	}

	void ChangeState(STATE state)
	{
		m_State = state;
	}

	/// <summary>
	/// Polled by the owner to know when the session has ended and control can leave this view.
	/// </summary>
	public bool IsFinish()
	{
		return m_State == STATE.FINISH;
	}
}
