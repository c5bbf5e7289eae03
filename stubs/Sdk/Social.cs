// Stand-in for Unity's social API (UnityEngine.Social and UnityEngine.SocialPlatforms) as the Google Play Games
// plugin backs it, only the members the game calls. One local player, whose scores and achievements the service keeps
// (here a file, social.json, under Application.persistentDataPath; signing in lasts one run): Authenticate succeeds, ReportScore keeps the best score per leaderboard, ReportProgress keeps achievements
// (completed at 100%), LoadAchievements returns them, the Show*UI calls print what is kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
	}

	public interface IScore
	{
		string leaderboardID { get; set; }
		long value { get; set; }
		string userID { get; }
		int rank { get; }
	}

	/// <summary>
	/// The local social platform: the player, the scores and the achievements, kept in the data folder's social.json.
	/// Reset() signs out and reads them again (a new run of the player); DefineAchievements(...) stands for the
	/// achievement list set up on the games console, which LoadAchievements returns (not yet completed) besides those
	/// already reported.
	/// </summary>
	public static class Local
	{
		internal const string PLAYER_ID = "local_player";
		internal const string PLAYER_NAME = "LocalPlayer";

		private class State
		{
			public Dictionary<string, long> Scores = new Dictionary<string, long>();
			public Dictionary<string, double> Achievements = new Dictionary<string, double>();
		}

		internal static bool s_Authenticated;
		private static State s_State;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "social.json"); } }

		private static State Kept
		{
			get
			{
				if (s_State == null)
				{
					s_State = File.Exists(FilePath) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(FilePath)) : new State();
				}
				return s_State;
			}
		}

		internal static Dictionary<string, long> s_BestScores { get { return Kept.Scores; } }
		internal static Dictionary<string, double> s_Achievements { get { return Kept.Achievements; } }

		internal static void Save()
		{
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Kept));
		}

		public static void Reset()
		{
			s_Authenticated = false;
			s_State = null;
		}

		public static void DefineAchievements(params string[] ids)
		{
			foreach (string id in ids)
			{
				if (!string.IsNullOrEmpty(id) && !s_Achievements.ContainsKey(id))
				{
					s_Achievements[id] = 0.0;
				}
			}
		}

		internal static bool TryGetBestScore(string leaderboardId, out long score)
		{
			return s_BestScores.TryGetValue(leaderboardId ?? string.Empty, out score);
		}
	}

	internal class LocalUser : ILocalUser
	{
		public string userName { get { return Local.PLAYER_NAME; } }
		public string id { get { return Local.PLAYER_ID; } }
		public bool authenticated { get { return Local.s_Authenticated; } }

		public void Authenticate(Action<bool> callback)
		{
			Local.s_Authenticated = true;
			Debug.Log("[Social] Authenticate: " + userName + " signed in");
			if (callback != null)
			{
				callback(true);
			}
		}
	}

	internal class LocalAchievement : IAchievement
	{
		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool completed { get { return percentCompleted >= 100.0; } }
	}

	internal class LocalScore : IScore
	{
		public string leaderboardID { get; set; }
		public long value { get; set; }
		public string userID { get { return Local.PLAYER_ID; } }
		public int rank { get; set; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private static readonly ILocalUser s_LocalUser = new LocalUser();

		public static ILocalUser localUser
		{
			get { return s_LocalUser; }
		}

		public static IAchievement CreateAchievement()
		{
			return new LocalAchievement();
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool success = Local.s_Authenticated && !string.IsNullOrEmpty(achievementID);
			if (success)
			{
				double kept;
				Local.s_Achievements.TryGetValue(achievementID, out kept);
				Local.s_Achievements[achievementID] = Math.Max(kept, Math.Min(progress, 100.0));
				Local.Save();
			}
			Debug.Log(string.Format("[Social] ReportProgress {0} {1}% -> {2}", achievementID, progress, success ? "kept" : "failed"));
			if (callback != null)
			{
				callback(success);
			}
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			bool success = Local.s_Authenticated;
			if (success)
			{
				string key = board ?? string.Empty;
				long best;
				if (!Local.s_BestScores.TryGetValue(key, out best) || score > best)
				{
					Local.s_BestScores[key] = score;
					Local.Save();
				}
			}
			Debug.Log(string.Format("[Social] ReportScore {0} to {1} -> {2}", score, board, success ? "best " + Local.s_BestScores[board ?? string.Empty] : "failed"));
			if (callback != null)
			{
				callback(success);
			}
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			IAchievement[] achievements = Local.s_Achievements
				.Select(kv => (IAchievement)new LocalAchievement { id = kv.Key, percentCompleted = kv.Value })
				.ToArray();
			Debug.Log("[Social] LoadAchievements: " + achievements.Length);
			if (callback != null)
			{
				callback(achievements);
			}
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("[Social] Leaderboards (" + Local.PLAYER_NAME + "):");
			foreach (var kv in Local.s_BestScores)
			{
				Debug.Log(string.Format("[Social]   {0}: #1 {1}", kv.Key, kv.Value));
			}
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("[Social] Achievements (" + Local.PLAYER_NAME + "):");
			foreach (var kv in Local.s_Achievements)
			{
				Debug.Log(string.Format("[Social]   {0}: {1}%{2}", kv.Key, kv.Value, kv.Value >= 100.0 ? " (completed)" : string.Empty));
			}
		}
	}
}
