/*
 * Checks start-up. The logos lead to the main scene with a new user whose language comes from the
 * system culture, saved user data is found again on restart, and a tap skips the logos only once
 * data exists. It also checks that every text row has a value for each language the game lists.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using MasterData;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void TheLogosLeadToTheTopScreenWithANewUserInTheSystemsLanguage()
		{
			CultureInfo culture = CultureInfo.CurrentUICulture;
			// French applies only during the start and is restored in finally, so later tests keep
			// the original culture even if the start throws.
			CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
			try
			{
				Game.StartToTop();
			}
			finally
			{
				CultureInfo.CurrentUICulture = culture;
			}

			Assert.Equal("MainScene", Engine.ActiveScene);
			UserData user = GameSystem.Instance.GetUserData();
			// A new user starts with 30 jewels and a 36-character name, and the two-letter
			// language comes from the culture.
			Assert.Equal(30, user.Jewel);
			Assert.Equal(36, user.Name.Length);
			Assert.Equal("fr", user.LanguageSetting);
			Assert.Contains("m_TextGameStartJewelCount: 5", Game.Screen());
			Example.Host.Key(KeyCode.Escape);
			Assert.Contains("m_Message: Quitter le jeu", Game.Screen());
			Assert.DoesNotContain("Exception", Game.Log.ToString());
			// Every text has each of the twelve languages that the language dialog offers.
			foreach (string language in GameSystem.Instance.LANGUAGE_STR_LIST)
			{
				// Each language code names a public field of TextResourceData, read by reflection.
				// A blank value fails with the row key and language in the message.
				FieldInfo column = typeof(TextResourceData).GetField(language);
				Assert.All(TextResources.ToArray(), row => Assert.False(string.IsNullOrEmpty((string)column.GetValue(row)), row.key + " " + language));
			}
		}

		[Fact]
		public void TheUserIsFoundAgainByTheNextStart()
		{
			Game.StartToTop();
			UserData user = GameSystem.Instance.GetUserData();
			user.Jewel = 12;
			user.LanguageSetting = "jp";
			GameSystem.Instance.SaveUserData();
			string name = user.Name;

			Game.StartToTop(keepData: true);

			UserData again = GameSystem.Instance.GetUserData();
			Assert.Equal(name, again.Name);
			Assert.Equal(12, again.Jewel);
			Assert.Equal("jp", again.LanguageSetting);
			Assert.NotNull(GameSystem.Instance.GetUserRecordData());
		}

		[Fact]
		public void ATapSkipsTheLogosOnlyOnceTheDataExists()
		{
			// The first tap comes while the data is still being created, so the logos play through
			// to the top screen.
			Game.Start();
			Example.Host.Wait(0.5f);
			Example.Host.Pointer("LogoScene", true);
			Game.Until(() => Game.TopState() == TopView.STATE.AVAILABLE_GAME_START, 20);
			Assert.NotNull(GameSystem.Instance.GetUserData());
			Assert.DoesNotContain("Exception", Game.Log.ToString());
			// Marking the tutorial finished and counting one play completes the saved data for the
			// second start.
			GameSystem.Instance.GetUserData().IsFinisehdTutorial = true;
			GameSystem.Instance.GetUserRecordData().AddPlayCount();
			GameSystem.Instance.SaveData();

			Game.Start(keepData: true);
			Game.Until(() => GameSystem.Instance != null && GameSystem.Instance.GetUserData() != null, 10);
			// With the data present, the tap must reach MainScene in under one second of real
			// time.
			float tapped = Time.realtimeSinceStartup;
			Example.Host.Pointer("LogoScene", true);
			Game.Until(() => Engine.ActiveScene == "MainScene", 10);
			Assert.True(Time.realtimeSinceStartup - tapped < 1.0f);
		}
	}
}
