/*
 * Checks the top screen's buttons, dialogs, back-key handling and review prompt. It calls click
 * methods by name and reads the rendered screen text and the host log. Most tests begin from
 * StartPlayed with a play count and a jewel total, and several restart with keepData to check what
 * was saved. Sharing, web views, social features and the review link are checked through the lines
 * they write to the log. GoodResult plays a game through to a finished result, and both review
 * tests build on it.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using MasterData;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The top screen's buttons as a user who has played once finds them.
	public class TopScreenTests
	{
		/// <summary>
		/// Fails with target.method as the message when the click finds no target. It then waits
		/// one second so dialogs and animations settle before the next check.
		/// </summary>
		private static void Click(string target, string method, string arg = null)
		{
			Assert.True(Host.Click(target, method, arg), target + "." + method);
			Host.Wait(1);
		}

		/// <summary>
		/// A dialog counts as shown when the screen dump has a line "dialog: " followed by its
		/// path.
		/// </summary>
		private static bool Shown(string dialog)
		{
			return Game.Screen().Contains("dialog: " + dialog);
		}

		[Fact]
		public void NewGameShowsTheTutorialFirstAndOffersAnAdWithoutJewels()
		{
			Game.StartToTop();
			Click("TopButtonViewController", "OnClickGameStart");
			Assert.Contains(TextResources.GetByKey("TUTORIAL_DIALOG_TITLE"), Game.Screen());

			// A played user with 4 jewels gets the not-enough message instead of the tutorial. The
			// user keeps the 4 jewels, and the top screen stays ready to start.
			Game.StartPlayed(1, 4);
			Click("TopButtonViewController", "OnClickGameStart");
			Assert.Contains(TextResources.GetByKey("NOT_ENOUGH_JEWEL"), Game.Screen());
			Assert.Equal(4, GameSystem.Instance.GetJewel());
			Assert.Equal(TopView.STATE.AVAILABLE_GAME_START, Game.TopState());
		}

		[Fact]
		public void OptionsChangeTheLanguageAndOpenCreditsTermsAndPrivacy()
		{
			Game.StartPlayed(1, 30);
			Click("TopButtonViewController", "OnClickOption");
			Click("TopOptionViewController", "OnClickChangeLanguage");
			// Choosing Japanese relabels the sound button at once. The terms and privacy pages
			// then open under the /jp/ path.
			Click("ChangeLanguageDialogViewController", "OnClickJapanese");
			Assert.Contains("m_SoundButtonText: サウンド", Game.Screen());
			Click("ChangeLanguageDialogViewController", "OnClickCloseButton");
			Click("TopOptionViewController", "OnClickCredit");
			Assert.True(Shown("DialogManager/CreditDialog"));
			Click("CreditDialogViewController", "OnClickCloseButton");
			Click("TopOptionViewController", "OnClickUserAgreement");
			Click("TopOptionViewController", "OnClickPrivacyPolicy");
			Assert.Contains("/jp/trapdagang/terms/", Game.Log.ToString());
			Assert.Contains("/jp/trapdagang/privacy/", Game.Log.ToString());

			// After the restart the record dialog is still in Japanese, which shows the language
			// choice was saved.
			Game.StartToTop(keepData: true);
			Click("TopButtonViewController", "OnClickPlayerRecord");
			Assert.Contains("m_MaxPlayCount: プレイ回数：1", Game.Screen());
		}

		[Fact]
		public void TheSoundSettingSurvivesARestart()
		{
			Game.StartPlayed(1, 30);
			Click("TopButtonViewController", "OnClickOption");
			Click("TopOptionViewController", "OnClickSoundButton");

			Game.StartToTop(keepData: true);
			// One press of the sound button turns sound off. After the restart the saved setting
			// is 0 and the BGM source's volume is 0.
			Assert.Equal(0, GameSystem.Instance.GetUserData().SoundSetting);
			Assert.Equal(0f, Game.Field<AudioSource>(Game.Get<SoundManager>(), "m_BGMAudioSource").volume);
		}

		[Fact]
		public void HowToPlayFromOptionsReturnsToTheTopScreen()
		{
			Game.StartPlayed(1, 30);
			Click("TopButtonViewController", "OnClickOption");
			Click("TopOptionViewController", "OnClickHowToPlay");
			// How to Play runs the help tutorial. Skipping it returns to the top screen with the
			// 30 jewels untouched, no item dialog and options closed, so the back key reaches the
			// quit question.
			Assert.True(TutorialManager.Instance.IsHelpTutorial);
			Game.Until(() => Game.TopState() == TopView.STATE.FINISH, 10);
			Host.Wait(2);
			Click("GimicSelectViewController", "OnClickTutorialSkip");

			Game.Until(() => Game.TopState() == TopView.STATE.AVAILABLE_GAME_START, 10);
			Assert.Equal(30, GameSystem.Instance.GetJewel());
			Assert.False(Shown("DialogManager/ItemBuyDialog"));
			Assert.False(Game.Get<TopOptionViewController>().IsShow());
			Host.Key(KeyCode.Escape);
			Host.Wait(1);
			Assert.Contains(TextResources.GetByKey("ANDROID_BACK_KEY_GAME_QUIT_MESSAGE"), Game.Screen());
		}

		[Fact]
		public void RecordsShowADashForZeroAndTheTotalsAfterAGame()
		{
			Game.StartPlayed(1, 30);
			Click("TopButtonViewController", "OnClickPlayerRecord");
			// A zero record shows as a dash. Saved values replace their dashes, while the
			// untouched combo keeps its dash.
			Assert.Contains("m_MaxScore: Best score: -", Game.Screen());
			Click("TopPlayerRecordViewController", "OnClickCloseButton");

			UserRecordData record = GameSystem.Instance.GetUserRecordData();
			record.MaxScore = 1234;
			record.TotalKillNpc = 7;
			GameSystem.Instance.SaveData();
			Game.StartToTop(keepData: true);
			Click("TopButtonViewController", "OnClickPlayerRecord");
			string screen = Game.Screen();
			Assert.Contains("m_MaxScore: Best score: 1234", screen);
			Assert.Contains("m_MaxKillNpc: Enemies defeated: 7", screen);
			Assert.Contains("m_MaxCombo: Best combo: -", screen);

			Click("TopPlayerRecordViewController", "OnClickShareButton");
			Assert.Contains("[ShareSheet] share text=\"" + TextResources.GetByKey("TOP_SHARE_MESSAGE"), Game.Log.ToString());
		}

		[Fact]
		public void AFailedUploadOfTheRecordStillSharesWithoutTheImage()
		{
			Game.StartPlayed(1, 30);
			// A one-byte screenshot and a plain file at the s3bucket path make the upload fail.
			// The share still goes out with an empty photo and no exception.
			File.WriteAllBytes(Path.Combine(Game.DataPath, "screenshotnewrecord.png"), new byte[] { 1 });
			File.WriteAllText(Path.Combine(Game.DataPath, "s3bucket"), "not a folder");
			Click("TopButtonViewController", "OnClickPlayerRecord");
			Click("TopPlayerRecordViewController", "OnClickFBButton");

			string log = Game.Log.ToString();
			Assert.Contains(": failed", log);
			Assert.Contains("[Facebook] ShareLink", log);
			Assert.Contains("\"photo\":\"\"", log);
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void HelpListsEveryItemAndNpcAndStartsTheTutorial()
		{
			Game.StartPlayed(1, 30);
			Click("TopButtonViewController", "OnClickHelpButton");
			// Help lists 21 item descriptions with item 405 last. The NPC list has 9, with NPC
			// 1001 sixth and vehicle 2 last.
			string[] items = Host.ScreenLines().Where(l => l.Contains("m_TextDescription")).ToArray();
			Assert.Equal(21, items.Length);
			Assert.Contains(TextResources.GetByKey("GIMIC_DESCRIPTION_ID_405"), items[20]);

			Click("HelpDialogViewController", "OnClickNpcList");
			items = Host.ScreenLines().Where(l => l.Contains("m_TextDescription")).ToArray();
			Assert.Equal(9, items.Length);
			Assert.Contains(TextResources.GetByKey("NPC_DESCRIPTION_ID_1001"), items[5]);
			Assert.Contains(TextResources.GetByKey("NPC_VEHICLE_DESCRIPTION_ID_2"), items[8]);

			Assert.True(Host.Click("HelpDialogViewController", "OnClickTutorialButton"));
			// Only the log written after this point is searched, so the check covers just what the
			// Escape press did during the tutorial.
			int logged = Game.Log.ToString().Length;
			Host.Key(KeyCode.Escape);
			Assert.DoesNotContain("Android Pop", Game.Log.ToString().Substring(logged));
			Assert.True(TutorialManager.Instance.IsHelpTutorial);
			Game.Until(() => GameSystem.Instance.IsTutorial && Game.TopState() == TopView.STATE.FINISH, 10);
		}

		[Fact]
		public void LeaderboardAchievementsRankAndHighScore()
		{
			Game.StartPlayed(1, 30);
			// Sending 1234 and saving it as MaxScore puts the user at rank 1 on the top screen,
			// with the score shown padded to eight digits.
			GameCenterManager.Instance.SendScore(1234);
			GameSystem.Instance.GetUserRecordData().MaxScore = 1234;
			GameSystem.Instance.SaveData();
			Game.StartToTop(keepData: true);
			Host.Wait(0.1f);
			string screen = Game.Screen();
			Assert.Contains("<color=white>1</color>", screen.Split('\n').Single(l => l.Contains("m_RankText")));
			Assert.Contains("00001234", screen);

			Click("TopButtonViewController", "OnClickLeaderBoard");
			Click("TopButtonViewController", "OnClickAchievement");
			Assert.Contains("[Social]   YOUR_LEADERBOARD_ID: #1 1234", Game.Log.ToString());
			Assert.Contains("[Social] Achievements (LocalPlayer):", Game.Log.ToString());
		}

		[Fact]
		public void ShareOtherAppsAndVideos()
		{
			Game.StartPlayed(1, 30);
			Click("TopButtonViewController", "OnClickIntent");
			Click("TopButtonViewController", "OnClickObokWebview");
			// Each button only writes to the log here, so the log is read once after all three
			// clicks.
			Click("TopButtonViewController", "OnClickShowEveryPlay");

			string log = Game.Log.ToString();
			Assert.Contains("[ShareSheet] share text=\"" + TextResources.GetByKey("TOP_SHARE_MESSAGE") + " #trapdagang", log);
			Assert.Contains("[WebView] open " + GameSystem.Instance.GetJalvanixUrl(), log);
			Assert.Contains("[Everyplay] Show", log);
		}

		[Fact]
		public void PressingAWalkingNpcShowsItsDescription()
		{
			Game.StartPlayed(1, 30);
			Host.Wait(2);
			// The two-second wait lets an NPC appear. Holding the pointer on it shows the
			// description for its m_NpcId, and releasing hides it again.
			Assert.True(Host.Pointer("TopNpcObject", true));
			Host.Wait(0.1f);
			Assert.True(Shown("ViewManager/m_ViewTop/TopBackGroundViewController/m_DescriptionObject"));
			Assert.Contains("m_Description: " + TextResources.GetByKey("NPC_DESCRIPTION_ID_"
				+ Game.Field<int>(Host.Find("TopNpcObject"), "m_NpcId")), Game.Screen());
			Host.Pointer("TopNpcObject", false);
			Host.Wait(1);
			Assert.False(Shown("ViewManager/m_ViewTop/TopBackGroundViewController/m_DescriptionObject"));
		}

		[Fact]
		public void TheBackKeyClosesDialogsThenAsksToQuit()
		{
			Game.StartPlayed(1, 30);
			// Closing options fails while they are not open.
			Assert.False(Host.Click("TopOptionViewController", "OnClickCloseButton"));
			Click("TopButtonViewController", "OnClickHelpButton");
			Host.Key(KeyCode.Escape);
			Host.Wait(1);
			Assert.False(Shown("DialogManager/HelpDialogViewController"));

			// The bonus and review dialogs give the back key back when closed by their buttons.
			DialogManager dialogs = DialogManager.Instance;
			// Each dialog is opened directly and then closed by its button. Afterwards no dialog
			// is left, so Escape asks to quit. The mail button also sets IsLaterReview.
			dialogs.LoginBonusBoxDialog.Show(null);
			Click("LoginBonusBoxDialogViewController", "OnClickCloseButton");
			dialogs.AchievementBonusBoxDialog.Show(new UserBonusData(), null);
			Click("AchievementBonusBoxDialogViewController", "OnClickOkButton");
			dialogs.ReviewDialogViewController.Show();
			Click("ReviewDialogViewController", "OnClickMailButton");
			Assert.True(GameSystem.Instance.GetUserData().IsLaterReview);
			Assert.DoesNotContain("dialog: DialogManager/", Game.Screen());

			Host.Key(KeyCode.Escape);
			Host.Wait(1);
			Assert.Contains(TextResources.GetByKey("ANDROID_BACK_KEY_GAME_QUIT_MESSAGE"), Game.Screen());
		}

		// A game given up with a score good enough for a review request, until its result has finished.
		private static void GoodResult()
		{
			// Plays a game, sets the score to 6000 and quits. It then waits until the result
			// view's private state reaches FINISH.
			Game.StartToBuy();
			Click("ItemBuyDialogViewController", "OnClickGameStart");
			Game.Until(() => Game.GameState() == GameView.STATE.GAME_PLAY_LOOP, 10);
			GameSystem.Instance.UpdateGameScore(6000);
			Click("GimicSelectViewController", "OnClickQuit");
			ResultViewController result = ViewControllerManager.Instance.ResultViewController;
			Game.Until(() => Game.Field<ResultViewController.STATE>(result, "m_State") == ResultViewController.STATE.FINISH, 15);
		}

		[Fact]
		public void AGoodResultAfterThreePlaysAsksForAReview()
		{
			Game.StartPlayed(3, 30);
			GoodResult();
			Assert.True(Shown("DialogManager/ReviewDialogViewController"));
			// The back-key stack is counted while the review dialog is open. The review button
			// must pop exactly one entry, open REVIEW_URL and store today's ticks.
			int backKeys = Game.Field<System.Collections.Stack>(GameSystem.Instance, "m_BackKeyEvent").Count;

			Click("ReviewDialogViewController", "OnClickReviewButton");

			Assert.Contains("[Application] OpenURL " + GameSystem.REVIEW_URL, Game.Log.ToString());
			Assert.Equal(DateTime.Today.Ticks, GameSystem.Instance.GetUserData().ReviewedTime);
			Assert.Equal(backKeys - 1, Game.Field<System.Collections.Stack>(GameSystem.Instance, "m_BackKeyEvent").Count);
		}

		[Fact]
		public void LaterAsksNothingAtTheNextGoodResult()
		{
			Game.StartPlayed(3, 30);
			GoodResult();
			// Choosing later means the next good result, after a restart, shows no review dialog.
			Click("ReviewDialogViewController", "OnClickAfterButton");

			Game.StartToTop(keepData: true);
			GoodResult();
			Assert.False(Shown("DialogManager/ReviewDialogViewController"));
		}
	}
}
