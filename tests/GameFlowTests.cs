/*
 * Drives whole games through the test host and checks what a player would see. Each test starts
 * with Game.StartPlayed or Game.StartToTop, which give a fresh saved-data folder unless keepData
 * is passed. It then presses buttons with Host.Click by controller and handler name, advances
 * frames with Game.Until, and reads private state with Game.Field by reflection. Screen checks
 * match lines of Host.Screen's text, and most tests end by asserting that no exception reached the
 * log. The helpers below read the shared singletons GameSystem, ViewControllerManager and
 * DialogManager.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	// Pause, save and load, give up, game over and continue, the result and the tutorial.
	public class GameFlowTests
	{
		// New game from the top screen, the free items taken, until the stage runs.
		private static void Play()
		{
			// Unlike Game.StartToBuy, this does not wait for the top screen's bonus boxes to land.
			// The message dialog's first button is answered before the item-buy dialog starts the
			// stage, and Game.Until throws a TimeoutException carrying the log's end if a state is
			// not reached in time.
			Host.Click("TopButtonViewController", "OnClickGameStart");
			Game.Until(() => Game.GameState() == GameView.STATE.BUY_GIMIC_LOOP, 5);
			Host.Click("MessageDialogViewController", "OnClickButton1");
			Host.Click("ItemBuyDialogViewController", "OnClickGameStart");
			Game.Until(() => Game.GameState() == GameView.STATE.GAME_PLAY_LOOP, 10);
		}

		private static bool LoadButtonShown()
		{
			// Reads the private m_LoadGameStartButton by reflection; activeSelf is the button's
			// own active flag, and the tests take it as showing whether the top screen offers
			// LOAD.
			return Game.Field<RawImage>(Game.Get<TopButtonViewController>(), "m_LoadGameStartButton").gameObject.activeSelf;
		}

		private static GimicSelectViewController Bar()
		{
			// The item bar; the tests read slots 4 to 6 for the items it holds.
			return ViewControllerManager.Instance.GimicSelectViewController;
		}

		private static void LivesToZero()
		{
			// Calls DecreaseLife until the game reports game over; from the three lives a stage
			// starts with, that is three calls.
			while (!GameSystem.Instance.IsGameOver())
			{
				GameSystem.Instance.DecreaseLife();
			}
		}

		[Fact]
		public void MenuBackKeyAndFocusLossPauseTheGameUntilResume()
		{
			Game.StartPlayed(1, 30);
			Play();

			// The menu button pauses and shows the pause dialog; help opened from it closes back
			// to the pause dialog, not to the game.
			Host.Click("GimicSelectViewController", "OnClickMenu");
			Assert.True(GameSystem.Instance.IsPause());
			Assert.Contains("dialog: DialogManager/PauseDialog", Game.Screen());
			Host.Click("PauseDialogViewController", "OnClickHelp");
			Assert.Contains("dialog: DialogManager/HelpDialogViewController", Game.Screen());
			Host.Click("HelpDialogViewController", "OnClickCloseButton");
			Assert.Contains("dialog: DialogManager/PauseDialog", Game.Screen());
			// Escape closes the pause dialog and resumes; the second Escape below pauses again, so
			// the back key toggles the pause.
			Host.Key(KeyCode.Escape);
			Assert.False(GameSystem.Instance.IsPause());
			Assert.DoesNotContain("PauseDialog", Game.Screen());

			Host.Key(KeyCode.Escape);
			Assert.True(GameSystem.Instance.IsPause());
			Host.Click("PauseDialogViewController", "OnClickResume");
			// After resuming, losing focus pauses again; the 0.1 s wait lets the frames run that
			// react to the focus change.
			Host.Focus(false);
			Host.Wait(0.1f);
			Assert.True(GameSystem.Instance.IsPause());
			Assert.Contains("dialog: DialogManager/PauseDialog", Game.Screen());
			Assert.DoesNotContain("Exception", Game.Log.ToString());
		}

		[Fact]
		public void SaveAndQuitThenLoadResumesTheGameInANewStart()
		{
			Game.StartPlayed(1, 30);
			Play();
			// Builds state that must survive the save: score 120, one life of three lost, the
			// guard gimic 203 on cell (0, 2), and the bar's items, with 401 among them.
			GameSystem.Instance.UpdateGameScore(120);
			GameSystem.Instance.DecreaseLife();
			ViewControllerManager.Instance.MapGimicViewController.SetGuard(new IntVector2(0, 2), 203);
			int[] items = { Bar().GetSelectObjectGimicId(4), Bar().GetSelectObjectGimicId(5), Bar().GetSelectObjectGimicId(6) };
			Assert.Contains(401, items);

			Host.Click("GimicSelectViewController", "OnClickMenu");
			// Quitting from the pause dialog saves the game and points the player to LOAD, and the
			// top screen shows that button at once.
			Host.Click("PauseDialogViewController", "OnClickQuit");
			Assert.Contains("Tap LOAD on the top screen", Game.Screen());
			Host.Click("MessageDialogViewController", "OnClickSimpleDialogOKButton");
			Game.Until(() => Game.TopState() == TopView.STATE.AVAILABLE_GAME_START, 10);
			Assert.True(LoadButtonShown());

			// Restarting the host on the same data folder shows that the save is read back in a
			// new start.
			Game.StartToTop(keepData: true);
			Assert.True(LoadButtonShown());
			Host.Click("TopButtonViewController", "OnClickLoadGameStart");
			Game.Until(() => Game.GameState() == GameView.STATE.GAME_PLAY_LOOP, 10);

			// Load restores the score, the 2 lives, stage 1 on map 1, the three bar items in their
			// slots and the guard on its cell, read back through MapViewController.
			Assert.Equal(120, ViewControllerManager.Instance.ScoreViewController.GetScore());
			Assert.Equal(2, GameSystem.Instance.GetLifeCount());
			Assert.Equal(1, StageManager.Instance.GetStageNum());
			Assert.Equal(1, StageManager.Instance.GetStageMapId());
			Assert.Equal(items, new[] { Bar().GetSelectObjectGimicId(4), Bar().GetSelectObjectGimicId(5), Bar().GetSelectObjectGimicId(6) });
			Assert.Equal(203, ViewControllerManager.Instance.MapViewController.GetMapPieceObject(new IntVector2(0, 2)).GetStateData().GimicId);
			Assert.DoesNotContain("Exception", Game.Log.ToString());
		}

		[Fact]
		public void GivingUpEndsTheGameInTheResult()
		{
			Game.StartPlayed(1, 30);
			Play();

			// Quitting from the bar during play ends the game at once: lives go to 0, no continue
			// is offered, and the result shows stage 1.
			Host.Click("GimicSelectViewController", "OnClickQuit");
			Game.Until(() => Game.Field<ResultViewController.STATE>(ViewControllerManager.Instance.ResultViewController, "m_State") == ResultViewController.STATE.FINISH, 15);

			Assert.Equal(0, GameSystem.Instance.GetLifeCount());
			Assert.False(DialogManager.Instance.ContinueDialog.IsShow());
			Assert.Contains("m_StageObject/m_Value/m_Text: 1", Game.Screen());
		}

		[Fact]
		public void GameOverContinuesForJewelsWithTheLivesRefilled()
		{
			Game.StartPlayed(1, 30);
			Play();
			// Read after Play, so any jewels the game start charged are already gone and the
			// continue's cost shows as exactly 10.
			int jewels = GameSystem.Instance.GetJewel();

			LivesToZero();
			Game.Until(() => DialogManager.Instance.ContinueDialog.IsShow(), 5);
			// With 30 jewels the dialog asks 10 and hides the ad button; Yes pays, refills the
			// lives to 3 and counts one continue.
			Assert.Contains("ContinueDialog/m_TextContinueJewelCount: 10", Game.Screen());
			Assert.False(Game.Field<GameObject>(DialogManager.Instance.ContinueDialog, "m_AdButton").activeSelf);
			Host.Click("ContinueDialogViewController", "OnClickYesButton");
			Game.Until(() => Game.GameState() == GameView.STATE.GAME_PLAY_LOOP, 5);

			Assert.Equal(3, GameSystem.Instance.GetLifeCount());
			Assert.Equal(jewels - 10, GameSystem.Instance.GetJewel());
			Assert.Equal(1, GameSystem.Instance.GetGameRecordData().GetContinueTotalCount());
			Assert.DoesNotContain("Exception", Game.Log.ToString());
		}

		[Fact]
		public void GameOverWithTooFewJewelsOffersTheAdThatContinues()
		{
			Game.StartPlayed(1, 5);
			Play();
			// With 5 jewels the count stays below the 10 a continue costs, so the ad button shows
			// and Yes leaves the dialog open without continuing.
			Assert.True(GameSystem.Instance.GetJewel() < 10);

			LivesToZero();
			Game.Until(() => DialogManager.Instance.ContinueDialog.IsShow(), 5);
			Assert.True(Game.Field<GameObject>(DialogManager.Instance.ContinueDialog, "m_AdButton").activeSelf);
			Host.Click("ContinueDialogViewController", "OnClickYesButton");
			Assert.True(DialogManager.Instance.ContinueDialog.IsShow());
			// Watching the ad continues instead, refilling the lives and counting one ad continue.
			Host.Click("ContinueDialogViewController", "OnClickADShowButton");
			Game.Until(() => Game.GameState() == GameView.STATE.GAME_PLAY_LOOP, 5);

			Assert.Equal(3, GameSystem.Instance.GetLifeCount());
			Assert.Equal(1, GameSystem.Instance.GetGameRecordData().GetContinueShowAdCount());
		}

		[Fact]
		public void TheResultRanksTheScoreDeletesTheSaveAndGoesHome()
		{
			Game.StartPlayed(1, 30);
			Play();
			// Saves the game record, so the later null from LoadGameData shows that the result
			// deleted a save that existed.
			GameSystem.Instance.SaveGameRecordData();
			// A count-up that lands on the score exactly records the best score too.
			UnityEngine.Random.InitState(3);
			// Drawing with seed 3 and reseeding makes the game's next Range(0, 100) draw repeat
			// step. The test relies on the count-up taking its step from that draw, so one frame
			// after adding step lands on it exactly.
			int step = UnityEngine.Random.Range(0, 100);
			UnityEngine.Random.InitState(3);
			GameSystem.Instance.UpdateGameScore(step);
			Engine.Step();
			Assert.Equal(step, GameSystem.Instance.GetUserRecordData().MaxScore);
			// Scores add: step plus 6000 - step makes 6000 whatever step was, and the result ranks
			// 6000 as 3.
			GameSystem.Instance.UpdateGameScore(6000 - step);
			LivesToZero();
			Game.Until(() => DialogManager.Instance.ContinueDialog.IsShow(), 5);
			Host.Click("ContinueDialogViewController", "OnClickNoButton");
			ResultViewController result = ViewControllerManager.Instance.ResultViewController;
			Game.Until(() => Game.Field<ResultViewController.STATE>(result, "m_State") == ResultViewController.STATE.FINISH, 15);

			Assert.Equal(3, Game.Field<ResultRankObject>(result, "m_RankObject").GetRank());
			Assert.Contains("m_ScoreObject/m_Value/m_Text: 6000", Game.Screen());
			// Reaching the result clears the in-memory game record and the saved game, so LOAD is
			// gone from the top afterwards.
			Assert.Null(GameSystem.Instance.GetGameRecordData());
			Assert.Null(PlayerPrefsManager.Instance.LoadGameData());
			// The share buttons are only pressed; the final log check shows they raised no
			// exception.
			Host.Click("ResultViewController", "OnClickShareButton");
			Host.Click("ResultViewController", "OnClickFBButton");
			Host.Click("ResultViewController", "OnClickEveryPlayShare");
			Host.Click("ResultViewController", "OnClickHomeButton");
			// After home, the message dialog's second button returns to the top, while the first
			// starts the tutorial, as the next test shows.
			Host.Click("MessageDialogViewController", "OnClickButton2");
			Game.Until(() => Game.TopState() == TopView.STATE.AVAILABLE_GAME_START, 10);
			Assert.False(LoadButtonShown());
			Assert.DoesNotContain("Exception", Game.Log.ToString());
		}

		[Fact]
		public void TheResultsTutorialOfferRunsWithoutASavedGameAndLeavesNoLoad()
		{
			Game.StartPlayed(1, 30);
			Play();
			// After giving up, the result's home button offers the tutorial, and its first button
			// accepts.
			Host.Click("GimicSelectViewController", "OnClickQuit");
			ResultViewController result = ViewControllerManager.Instance.ResultViewController;
			Game.Until(() => Game.Field<ResultViewController.STATE>(result, "m_State") == ResultViewController.STATE.FINISH, 15);
			Host.Click("ResultViewController", "OnClickHomeButton");
			Host.Click("MessageDialogViewController", "OnClickButton1");
			Game.Until(() => Game.GameState() == GameView.STATE.GAME_PLAY_LOOP, 5);
			Assert.True(GameSystem.Instance.IsTutorial);
			// Skipping a tutorial started from the result returns to the top, not to a game, and
			// leaves no LOAD behind.
			Host.Click("GimicSelectViewController", "OnClickTutorialSkip");
			Game.Until(() => Game.TopState() == TopView.STATE.AVAILABLE_GAME_START, 10);

			Assert.False(LoadButtonShown());
			Assert.DoesNotContain("Exception", Game.Log.ToString());
		}

		[Fact]
		public void TheFirstGameStartRunsTheTutorialToItsEndThenTheFirstGame()
		{
			// Fresh data has not finished the tutorial, so game start and the dialog's first
			// button run the tutorial stage 9001.
			Game.StartToTop();
			Host.Click("TopButtonViewController", "OnClickGameStart");
			Host.Click("MessageDialogViewController", "OnClickButton1");
			TutorialManager tutorial = TutorialManager.Instance;
			Game.Until(() => Game.Field<TutorialManager.STATE>(tutorial, "m_State") == TutorialManager.STATE.SET_LADDER_LOOP, 10);
			Assert.Equal(9001, StageManager.Instance.GetStageNum());
			// Drags from the bar slot at x 180 to (770, 350), the centre of cell (5, 3) by 80 +
			// 138 x and 980 - 210 y; the tutorial counts it as its first hit.
			Host.Touch(180, 125);
			Host.Move(770, 350);
			Host.Release();
			Game.Until(() => Game.Field<TutorialManager.STATE>(tutorial, "m_State") == TutorialManager.STATE.SET_DOG_LOOP, 10);
			Assert.Equal(1, Game.Field<int>(tutorial, "m_HitCount"));
			// The second drag, from x 360 to (356, 560), ends on cell (2, 2): 80 + 138 × 2 = 356,
			// 980 - 210 × 2 = 560.
			Host.Touch(360, 125);
			Host.Move(356, 560);
			Host.Release();
			Game.Until(() => Game.Field<TutorialManager.STATE>(tutorial, "m_State") == TutorialManager.STATE.MISS_LOOP, 10);
			Assert.Equal(2, Game.Field<int>(tutorial, "m_HitCount"));
			// After the miss a life is lost; the tip dialog's OK then leads to the item buy of
			// stage 1, with the tutorial marked finished in the user data.
			Game.Until(() => Game.Field<TutorialManager.STATE>(tutorial, "m_State") == TutorialManager.STATE.DECREASE_HEART_LOOP, 15);
			Assert.True(GameSystem.Instance.GetLifeCount() < 3);
			Game.Until(() => DialogManager.Instance.TipDialog.IsShow(), 5);
			Host.Click("TipDialogViewController", "OnClickOkButton");
			Game.Until(() => Game.GameState() == GameView.STATE.BUY_GIMIC_LOOP, 5);

			Assert.False(GameSystem.Instance.IsTutorial);
			Assert.True(GameSystem.Instance.GetUserData().IsFinisehdTutorial);
			Assert.Equal(1, StageManager.Instance.GetStageNum());
			Assert.DoesNotContain("Exception", Game.Log.ToString());
		}

		[Fact]
		public void TheTutorialSkipsAndFromHelpReturnsToTheTopWithoutALoadButton()
		{
			Game.StartToTop();
			Host.Click("TopButtonViewController", "OnClickGameStart");
			Host.Click("MessageDialogViewController", "OnClickButton1");
			Game.Until(() => Game.GameState() == GameView.STATE.GAME_PLAY_LOOP, 5);
			// On a first start, skipping the tutorial goes on to the item buy of stage 1.
			Host.Click("GimicSelectViewController", "OnClickTutorialSkip");
			Game.Until(() => Game.GameState() == GameView.STATE.BUY_GIMIC_LOOP, 5);
			Assert.Equal(1, StageManager.Instance.GetStageNum());

			// StartPlayed begins on new data, so LOAD is absent. The tutorial from help runs stage
			// 9001, its skip returns to the top, and it costs no jewels, leaving 30.
			Game.StartPlayed(1, 30);
			Assert.False(LoadButtonShown());
			Host.Click("TopButtonViewController", "OnClickHelpButton");
			Host.Click("HelpDialogViewController", "OnClickTutorialButton");
			Game.Until(() => Game.GameState() == GameView.STATE.GAME_PLAY_LOOP, 5);
			Assert.Equal(9001, StageManager.Instance.GetStageNum());
			Host.Click("GimicSelectViewController", "OnClickTutorialSkip");
			Game.Until(() => Game.TopState() == TopView.STATE.AVAILABLE_GAME_START, 10);

			Assert.False(LoadButtonShown());
			Assert.Equal(30, GameSystem.Instance.GetJewel());
			Assert.DoesNotContain("Exception", Game.Log.ToString());
		}
	}
}
