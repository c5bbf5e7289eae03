// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi), only the members the game calls.
// It works on the local social platform of Social.cs: LoadScores answers the local player's rank from the
// scores reported there (rank 1 when the player has a score on that leaderboard, 0 when none), on the next frame.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardStart
	{
		TopScores = 1,
		PlayerCentered = 2,
	}

	public enum LeaderboardCollection
	{
		Public = 1,
		Social = 2,
	}

	public enum LeaderboardTimeSpan
	{
		Daily = 1,
		Weekly = 2,
		AllTime = 3,
	}

	public class LeaderboardScoreData
	{
		public string Id { get; internal set; }
		public IScore PlayerScore { get; internal set; }
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static readonly PlayGamesPlatform s_Instance = new PlayGamesPlatform();

		public static PlayGamesPlatform Instance
		{
			get { return s_Instance; }
		}

		public static PlayGamesPlatform Activate()
		{
			UnityEngine.Debug.Log("[PlayGames] Activate");
			return s_Instance;
		}

		public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount,
			LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			long best;
			bool hasScore = Local.TryGetBestScore(leaderboardId, out best);
			LocalScore score = new LocalScore { leaderboardID = leaderboardId, value = hasScore ? best : 0, rank = hasScore ? 1 : 0 };
			UnityEngine.Debug.Log(string.Format("[PlayGames] LoadScores {0}: rank {1}, score {2}", leaderboardId, score.rank, score.value));
			if (callback != null)
			{
				UnityEngine.Engine.RunNextFrame(() => callback(new LeaderboardScoreData { Id = leaderboardId, PlayerScore = score }));
			}
		}
	}
}
