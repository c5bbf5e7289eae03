/*
 * Unit-tests user and record data without starting the game: first sightings, kept maxima, and a
 * save round trip through JSON and encryption.
 */
using Xunit;

namespace Tests
{
	public class UserDataTests
	{
		[Fact]
		public void AnNpcOrVehicleIsFirstSeenOnce()
		{
			UserData user = new UserData();
			// Each pair is new only once. (3,2) is false after (1,2), so pairs with the same
			// nonzero second argument count as already seen.
			Assert.True(user.IsFirstAppeared(1, 0));
			Assert.False(user.IsFirstAppeared(1, 0));
			Assert.True(user.IsFirstAppeared(1, 2));
			Assert.False(user.IsFirstAppeared(3, 2));
		}

		[Fact]
		public void RecordsKeepTheirMaximum()
		{
			UserRecordData record = new UserRecordData();
			// The setters return true only for a new maximum; an equal value, like the second 100,
			// returns false.
			Assert.True(record.SetMaxStage(3));
			Assert.False(record.SetMaxStage(2));
			Assert.Equal(3, record.MaxStage);
			Assert.True(record.SetMaxScore(100));
			Assert.False(record.SetMaxScore(100));
		}

		[Fact]
		public void SavedRecordsSurviveEncryptionWithTheirDictionaries()
		{
			GameRecordData game = new GameRecordData();
			game.AddDeadNpcCount(101);
			game.AddDeadNpcCount(101);
			game.m_Score = 1234;

			// The encrypted text must not show the score. The dead-NPC count of 2 comes back under
			// the string key "101".
			string saved = Encryptor.EncryptStringToBase64(JsonUtil.GetSerialize(game));
			Assert.DoesNotContain("1234", saved);
			GameRecordData loaded = JsonUtil.GetDeserialize<GameRecordData>(Encryptor.DecryptStringToBase64(saved));

			Assert.Equal(1234, loaded.m_Score);
			Assert.Equal(2, loaded.m_DeadNpcCount["101"]);
			Assert.Equal(Encryptor.SHA1("KEY_USER_DATA"), Encryptor.SHA1("KEY_USER_DATA"));
			Assert.NotEqual(Encryptor.SHA1("KEY_USER_DATA"), Encryptor.SHA1("KEY_GAME_DATA"));
		}
	}
}
