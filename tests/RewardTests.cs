/*
 * Drives the running game to check jewel rewards: the ad offered when jewels run short, the daily
 * login bonus box, the free jewel box with its multiplier, and achievement boxes. Each test starts
 * a game in a set state, calls view-controller click methods by name through the host, and then
 * checks the user's jewels, the saved bonus entries or the screen text. Expected amounts are read
 * from master data, not written as fixed numbers. Restarts with keepData check that what was
 * granted was also saved.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class RewardTests
	{
		/// <summary>
		/// Waits until some top bonus box has reached AVAILABLE_LOOP, read from its private m_State
		/// field, and then returns the first such box. The wait has to come first, because First
		/// throws if no box has landed yet. Callers click the box by its runtime type name.
		/// </summary>
		private static TopBonusBoxObject LandedBox()
		{
			Game.Until(() => Engine.FindAll<TopBonusBoxObject>().Any(b => Game.Field<TopBonusBoxObject.STATE>(b, "m_State") == TopBonusBoxObject.STATE.AVAILABLE_LOOP), 5);
			return Engine.FindAll<TopBonusBoxObject>().First(b => Game.Field<TopBonusBoxObject.STATE>(b, "m_State") == TopBonusBoxObject.STATE.AVAILABLE_LOOP);
		}

		[Fact]
		public void AnAdGivesJewelsWhenTheyAreShortAndOfflineShowsTheNetworkError()
		{
			UserData user = Game.StartPlayed(1, 0);

			// With the network off, starting a game without jewels ends in the network-unreachable
			// message and grants nothing.
			Host.Net(false);
			Host.Click("TopButtonViewController", "OnClickGameStart");
			Host.Click("MessageDialogViewController", "OnClickButton1");
			Assert.Contains(MasterData.TextResources.GetByKey("NETWORK_NOTREACHABLE"), Game.Screen());
			Assert.Equal(0, user.Jewel);

			// Back online, the same start shows the not-enough-jewel dialog. Its first button
			// grants exactly KEY_SHOW_AD_GET_JEWEL on top of zero.
			Host.Net(true);
			Host.Click("TopButtonViewController", "OnClickGameStart");
			Assert.Contains(MasterData.TextResources.GetByKey("NOT_ENOUGH_JEWEL"), Game.Screen());
			Host.Click("MessageDialogViewController", "OnClickButton1");
			Assert.Equal(MasterData.GameDefines.GetByKey("KEY_SHOW_AD_GET_JEWEL"), user.Jewel);
			// The on-screen counter animates toward the new total, so its text is waited for
			// instead of being checked at once.
			Game.Until(() => Game.Screen().Contains("m_JewelCounting/m_Text: " + user.Jewel), 3);
		}

		[Fact]
		public void TheLoginBonusComesOnceADayAndItsAdDoublesIt()
		{
			int bonus = MasterData.GameDefines.GetByKey("KEY_LOGIN_BONUS_GET_JEWEL");
			UserData user = Game.StartPlayed(3, 0);

			// Clicking the box grants the bonus at once, before its dialog appears.
			Host.Click(LandedBox().GetType().Name, "OnClickBox");
			Assert.Equal(bonus, user.Jewel);
			Game.Until(() => DialogManager.Instance.LoginBonusBoxDialog.IsShow(), 3);
			// OK is pressed twice. After that the total is twice the bonus (a bonus of 10 gives
			// 20), and the bonus time holds today's ticks.
			Host.Click("LoginBonusBoxDialogViewController", "OnClickOkButton");
			Host.Click("LoginBonusBoxDialogViewController", "OnClickOkButton");
			Assert.Equal(2 * bonus, user.Jewel);
			Assert.Equal(DateTime.Today.Ticks, user.LoginBonusTime);

			// After a restart that keeps the data, no type 1 bonus is queued, because the stored
			// bonus time is today.
			Game.StartToTop(keepData: true);
			user = GameSystem.Instance.GetUserData();
			Assert.Equal(2 * bonus, user.Jewel);
			Assert.DoesNotContain(user.BonusDatas, b => b.TypeId == 1);

			// Moving the stored time back one day and saving it makes the next start queue the
			// type 1 bonus again.
			user.LoginBonusTime = DateTime.Today.AddDays(-1).Ticks;
			GameSystem.Instance.SaveData();
			Game.StartToTop(keepData: true);
			Assert.Contains(GameSystem.Instance.GetUserData().BonusDatas, b => b.TypeId == 1);
		}

		[Fact]
		public void TheFreeJewelBoxGivesItsMultiplierThenShowsTheTimeLeft()
		{
			// A fresh box shows TAP!! instead of a countdown.
			UserData user = Game.StartPlayed(2, 0);
			Assert.Contains("m_FreeJewelBonusBoxObject/m_Message: TAP!!", Game.Screen());

			Host.Click("TopFreeJewelBoxObject", "OnClickBox");
			Game.Until(() => DialogManager.Instance.FreeJewelBoxDialog.gameObject.activeSelf, 2);
			Host.Click("FreeJewelBonusBoxDialogViewController", "OnClickBox2");
			// The multiplier is kept as a percentage, 100, 200 or 300. The button shows it as X1,
			// X2 or X3 through integer division by 100.
			int multiplier = Game.Field<int>(DialogManager.Instance.FreeJewelBoxDialog, "m_BonusNum");
			Assert.Contains(multiplier, new[] { 100, 200, 300 });
			Assert.Contains("m_OkButtonText: X" + multiplier / 100, Game.Screen());
			Host.Click("FreeJewelBonusBoxDialogViewController", "OnClickOkButton");
			Host.Click("FreeJewelBonusBoxDialogViewController", "OnClickOkButton");
			// Base times percent over 100: for example, a base of 5 at 200 gives 5*200/100 = 10
			// jewels.
			int jewels = MasterData.GameDefines.GetByKey("KEY_TIME_BONUS_GET_JEWEL") * multiplier / 100;
			Game.Until(() => user.Jewel == jewels, 3);

			Game.StartToTop(keepData: true);
			Assert.Equal(jewels, GameSystem.Instance.GetUserData().Jewel);
			// After a short wait the message counts down from thirty minutes. The pattern accepts
			// 30:00 or 29:5x, allowing for seconds already passed. A click during the countdown
			// opens no dialog.
			Host.Wait(0.1f);
			Assert.Matches("m_FreeJewelBonusBoxObject/m_Message: (30:00|29:5\\d)", Game.Screen());
			Host.Click("TopFreeJewelBoxObject", "OnClickBox");
			Assert.False(DialogManager.Instance.FreeJewelBoxDialog.gameObject.activeSelf);
		}

		[Fact]
		public void TheBackKeyAfterTheFreeJewelAdKeepsItsMultiplier()
		{
			UserData user = Game.StartPlayed(2, 0);
			Host.Click("TopFreeJewelBoxObject", "OnClickBox");
			Game.Until(() => DialogManager.Instance.FreeJewelBoxDialog.gameObject.activeSelf, 2);
			// Seeding Unity's generator with 2 fixes the box's pick, and the 200 check depends on
			// that.
			UnityEngine.Random.InitState(2);
			Host.Click("FreeJewelBonusBoxDialogViewController", "OnClickBox1");
			Assert.Equal(200, Game.Field<int>(DialogManager.Instance.FreeJewelBoxDialog, "m_BonusNum"));
			Host.Click("FreeJewelBonusBoxDialogViewController", "OnClickOkButton");
			// Escape after the first OK press still pays the doubled reward, 2 ×
			// KEY_TIME_BONUS_GET_JEWEL.
			Host.Key(KeyCode.Escape);
			Game.Until(() => user.Jewel == 2 * MasterData.GameDefines.GetByKey("KEY_TIME_BONUS_GET_JEWEL"), 3);
		}

		[Fact]
		public void AReportedAchievementBecomesABoxOnTheNextTopScreenAndGivesItsReward()
		{
			// Skipping the tutorial during a first game reports its achievement as the one bonus
			// entry. Saving it keeps the entry for the next start.
			Game.StartToTop();
			Host.Click("TopButtonViewController", "OnClickGameStart");
			Host.Click("MessageDialogViewController", "OnClickButton1");
			Game.Until(() => Game.GameState() == GameView.STATE.GAME_PLAY_LOOP, 10);
			Host.Click("GimicSelectViewController", "OnClickTutorialSkip");
			Game.Until(() => GameSystem.Instance.GetUserData().BonusDatas.Count == 1, 5);
			GameSystem.Instance.SaveData();

			Game.StartToTop(keepData: true);
			UserData user = GameSystem.Instance.GetUserData();
			int jewels = user.Jewel;
			// Opening the box adds the tutorial achievement's reward_count to the earlier jewels
			// and removes that entry from the bonus list.
			Host.Click(LandedBox().GetType().Name, "OnClickBox");
			Assert.Equal(jewels + MasterData.Achievements.Get((int)AchievementID.Tutorial).reward_count, user.Jewel);
			Game.Until(() => DialogManager.Instance.AchievementBonusBoxDialog.IsShow(), 3);
			Assert.Contains("AchievementBonusBoxDialog/m_DescriptionText: " + MasterData.TextResources.GetByKey("ACHIEVEMENT_DESCRIPTION_ID_1"), Game.Screen());
			Assert.DoesNotContain(user.BonusDatas, b => b.AchievementId == (int)AchievementID.Tutorial);
		}
	}
}
