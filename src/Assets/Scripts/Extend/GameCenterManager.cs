/*
 * Connects the game to Unity's Social API, backed by Google Play Games, for sign-in, leaderboard
 * scores and achievements. Init attempts sign-in at most once per session, and it skips the
 * attempt for a user whose earlier attempt was cancelled or failed; InitForce ignores both of
 * those conditions. A successful sign-in caches the achievements that are not yet completed and
 * loads the player's rank. The public Send methods pass master-data achievement IDs and a count to
 * CheckAchievement, which reports at most one newly met achievement per call. Each successful
 * report sets a bonus box and drops that entry from the cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// 実績を送るクラス
/// </summary>
public class AchievementAPI
{
	/// <summary>
	/// Holds the ID used for the report. percentCompleted is set here, but Send passes 100
	/// directly.
	/// </summary>
	IAchievement m_Achievement;

	/// <summary>
	/// 実績をつくるコンストラクタ
	/// </summary>
	/// <param name="key">Key.</param>
	public AchievementAPI(string key)
	{
		m_Achievement = Social.CreateAchievement();
		m_Achievement.id = key;

		m_Achievement.percentCompleted = 100f;
	}

	/// <summary>
	/// 実績を送る
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void Send(Action<IAchievement> callback)
	{
		// The callback runs only on success, so a failed report is silent and the caller's cleanup
		// never runs.
		Social.ReportProgress(m_Achievement.id, 100.0f, (bool success) =>
			{
				if (success)
				{
					callback(m_Achievement);
				}
			});
	}
}

/// <summary>
/// ゲームセンターに送るやつ
/// </summary>
public class GameCenterManager : Singleton<GameCenterManager>
{
	// スコアをロードした時のコールバック
	Action<int> m_CallbackLoadScore;						

	// ログインアクティビティを表示したか
	bool m_IsShowLoginActivity;					

	// リーダーボードのID
	readonly string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

	/// <summary>
	/// Cache of achievements not yet completed. It is filled after sign-in and shrinks as reports
	/// succeed, and SendAchievement only reports IDs found here.
	/// </summary>
	List<IAchievement> m_AchievementList = new List<IAchievement>();

	/// <summary>
	/// イニット
	/// </summary>
	public void Init()
	{
		// Each guard stops an automatic sign-in attempt: one already started this session, a user
		// whose persisted flag marks an earlier cancel or failure, or an existing session.
		if (m_IsShowLoginActivity)
		{
			return;
		}

		// 認証をキャンセルしたユーザーであれば
		if (Singleton<GameSystem>.Instance.GetUserData().IsCancelGpgs)
		{
			return;
		}

		// すでに認証されているなら何もしない
		if (Social.localUser.authenticated)
		{
			return;
		}

		//gpgsを初期化
		PlayGamesPlatform.Activate();									

		// ユーザーを認証（あいまい認証）
		Social.localUser.Authenticate(this.CallbackAuthentication);	

		// ログインアクティビティ表示判定をtrueにする
		m_IsShowLoginActivity = true;								
	}
		
	/// <summary>
	/// Sign-in that ignores the cancel flag and the once-per-session flag. ShowLeaderBoard and
	/// ShowAchievement call it when there is no session.
	/// </summary>
	public void InitForce()
	{
		// すでに認証されているなら何もしない
		if (Social.localUser.authenticated)
		{
			return;
		}

		// gpgsを初期化
		PlayGamesPlatform.Activate();

		// ユーザーを認証（あいまい認証）
		Social.localUser.Authenticate(this.CallbackAuthentication);
	}

	/// <summary>
	/// Resets the achievements.
	/// </summary>
	public void ResetAchievements()
	{
	}

	/// <summary>
	/// スコアロードコールバックを設定
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void SetCallbackLoadScore(Action<int> callback)
	{
		m_CallbackLoadScore = callback;
	}
		
	public void LoadScores()
	{
		if (!Social.localUser.authenticated)
		{
			return;
		}

		// Asks for one row centred on the player from the public all-time board. Only the player's
		// rank is passed on, and nothing is passed without a registered callback.
		PlayGamesPlatform.Instance.LoadScores(
			LEADERBOARD_ID,
			LeaderboardStart.PlayerCentered,
			1,
			LeaderboardCollection.Public,
			LeaderboardTimeSpan.AllTime,
			(LeaderboardScoreData data) => 
			{
				int rank = data.PlayerScore.rank;
				if (m_CallbackLoadScore != null)
				{
					m_CallbackLoadScore(rank);
				}
			});
	}
		
	/// <summary>
	/// 認証終了コールバック
	/// </summary>
	/// <param name="isSuccess">認証成功ならtrue、失敗ならfalse</param>
	void CallbackAuthentication(bool isSuccess)
	{
		// The result is saved either way. A failure sets the cancel flag so Init stops prompting,
		// and a success clears it so Init prompts again on later launches.
		if (isSuccess)
		{
			Singleton<GameSystem>.Instance.GetUserData().IsCancelGpgs = false;
			Singleton<GameSystem>.Instance.SaveData();
			Debug.Log("Authenticated");
			// Reports can only match after this load fills the cache; until then SendAchievement
			// finds nothing and returns false.
			Social.LoadAchievements(CallbackLoadAchievements);
			LoadScores();
		}
		else
		{
			Singleton<GameSystem>.Instance.GetUserData().IsCancelGpgs = true;
			Singleton<GameSystem>.Instance.SaveData();
			Debug.Log("Failed to authenticate");
		}
	}

	void CallbackLoadAchievements(IAchievement[] achievements)
	{
		// Completed achievements are skipped, so the cache holds only the ones still to earn.
		if (achievements.Length == 0)
		{
			return;
		}

		for (int i = 0; i < achievements.Length; i++) 
		{
			var achievement = achievements[i];
			if (achievement.completed)
			{
				continue;
			}

			m_AchievementList.Add(achievement);
		}
	}

	/// <summary>
	/// スコアを送る
	/// </summary>
	/// <param name="score">Score.</param>
	public void SendScore(int score)
	{
		if (!Social.localUser.authenticated)
		{
			return;
		}

		Social.ReportScore(score, LEADERBOARD_ID,
			(bool success) =>
			{
				Debug.Log((success) ? "スコア報告は成功しました" : "スコア報告は失敗しました");
			});
	}

	/// <summary>
	/// 実績を送る
	/// </summary>
	/// <param name="achievementID">Achievement I.</param>
	bool SendAchievement(string achievementID)
	{
		// Returns true as soon as a report is started, not when it succeeds. The entry stays
		// cached until the success callback removes it.
		for (int i = 0; i < m_AchievementList.Count; i++) 
		{
			var achievement = m_AchievementList [i];
			if (achievement.id != achievementID)
			{
				continue;
			}

			// 実績達成済みなら送る必要はない
			if (achievement.completed)
			{
				continue;
			}

			AchievementAPI achievementData = new AchievementAPI(achievementID);
			achievementData.Send((IAchievement completedAchievement) =>
			{
				Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.SetAchievementBonusBox(achievementID);
				// Removes the first cached entry with the completed ID and stops, since Remove
				// shifts the later items.
				for (int j = 0; j < m_AchievementList.Count; j++) 
				{
					if (m_AchievementList[j].id == completedAchievement.id)
					{
						m_AchievementList.Remove(m_AchievementList[j]);
						break;
					}
				}
			});

			return true;
		}

		return false;
	}

	/// <summary>
	/// Checks the given master-data achievements in the listed order and reports at most one per
	/// call. Example: if the first two listed have values 1 and 5 and checkCount is 6, both
	/// qualify. The first one still cached is reported and the loop stops, so the other waits for a
	/// later call.
	/// </summary>
	void CheckAchievement(int[] ids, int checkCount)
	{
		// 認証してなければ終わり
		if (!Social.localUser.authenticated)
		{
			return;
		}

		// チュートリアル中は終わり
		if (Singleton<GameSystem>.Instance.IsTutorial)
		{
			return;
		}

		for (int i = 0; i < ids.Length; i++) 
		{
			// value is the threshold compared with checkCount, while the cache is matched on
			// android_key.
			var achievementData = MasterData.Achievements.Get(ids[i]);
			if (achievementData.value <= checkCount)
			{
				if (SendAchievement(MasterData.Achievements.Get(ids[i]).android_key))
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// チュートリアル達成報酬の実績.
	/// </summary>
	public void SendTutorialAchievement()
	{
		// A count of 1 meets any listed threshold of 1 or less.
		CheckAchievement(new int[]
			{
				(int)AchievementID.Tutorial
			},1);
	}

	/// <summary>
	/// ログインシリーズの報酬の実績.
	/// </summary>
	public void SendLoginBonusAchievement(int count)
	{
		// ログイン達成報酬の実績
		CheckAchievement(new int[] 
			{
				(int)AchievementID.LoginBonus7,
				(int)AchievementID.LoginBonus1,
				(int)AchievementID.LoginBonus30,
				(int)AchievementID.LoginBonus90
			},count);
	}

	/// <summary>
	/// 无料ジェム入手シリーズ.
	/// </summary>
	public void SendGetFreeJewelAchievement(int count)
	{
		// 無料ジェム入手シリーズ
		CheckAchievement(new int[] 
			{
				(int)AchievementID.DailyBonusComplete1,
				(int)AchievementID.DailyBonusComplete50,
				(int)AchievementID.DailyBonusComplete100,
				(int)AchievementID.DailyTwitterGiftBox,
				(int)AchievementID.TotalDailyBonusComplete1000
			},count);
	}

	/// <summary>
	/// ジェム入手シリーズの報酬の実績.
	/// </summary>
	public void SendGetJewelAchievement(int count)
	{
		// ジェム入手報酬の実績
		CheckAchievement(new int[] 
			{
				(int)AchievementID.TotalGetJewel1,
				(int)AchievementID.TotalGetJewel10,
				(int)AchievementID.TotalGetJewelx100000,
				(int)AchievementID.TotalGetJewelx1000000,
				(int)AchievementID.TotalGetJewelx1000000000
			},count);
	}

	/// <summary>
	/// ヒット蛙累計シリーズの報酬の実績.
	/// </summary>
	public void SendWaveAchievement(int curWave)
	{
		// ヒット蛙累計報酬の実績
		CheckAchievement(new int[] 
			{
				(int)AchievementID.GameScore80,
				(int)AchievementID.GameScore5000,
				(int)AchievementID.GameScore50000,
				(int)AchievementID.GameScore500000,
				(int)AchievementID.GameScore5000000,
				(int)AchievementID.GameScore50000000
			},curWave);
	}

	/// <summary>
	/// 破たく蛙累計シリーズの報酬の実績.
	/// </summary>
	public void SendTotalKillNpcAchievement(int totalKill)
	{
		// 破たく蛙累計報酬の実績
		CheckAchievement(new int[] 
			{
				(int)AchievementID.TotalKill1,
				(int)AchievementID.TotalKill200,
				(int)AchievementID.TotalKill10000,
				(int)AchievementID.TotalKill100000,
				(int)AchievementID.TotalKill1000000,
				(int)AchievementID.TotalKill10000000,
				(int)AchievementID.TotalKill100000000,
				(int)AchievementID.TotalKill1000000000
			},totalKill);
	}

	/// <summary>
	/// ギミックを活用した実績.
	/// </summary>
	/// <param name="gimicId">Gimic identifier.</param>
	public void SendKillNpcByBeatGimicAchievement(int gimicId, int count)
	{
		// ギミックを活用した実績
		if ((int)GimmickID.Timebomb == gimicId || (int)GimmickID.Dynamite == gimicId)
		{
			// 盤面用語で火力上昇と摩擦ゼロ
			CheckAchievement(new int[] 
				{
					(int)AchievementID.HitEffect1,
					(int)AchievementID.HitEffect5
				},count);
		}
		else if ((int)GimmickID.ElectroShock == gimicId)
		{
			// 盤面用語でパワー充填
			CheckAchievement(new int[] 
				{
					(int)AchievementID.ChargeUp1,
					(int)AchievementID.ChargeUp100
				},count);
		}
		else if ((int)GimmickID.Mine == gimicId)
		{
			// 盤面用語で拡張
			CheckAchievement(new int[] 
				{
					(int)AchievementID.Extension1,
					(int)AchievementID.Extension100
				},count);
		}
	}

	/// <summary>
	/// As with the other Send methods, count is compared against each listed achievement's
	/// threshold, and the first cached one it meets is reported.
	/// </summary>
	public void SendUseLadderCountAchievement(int count)
	{
		// 梯子投稿累計に関しての実績
		CheckAchievement(new int[] 
			{
				(int)AchievementID.Ladder1,
				(int)AchievementID.Ladder80,
				(int)AchievementID.Ladder5000,
				(int)AchievementID.Ladder50000
			},count);
	}

	public void SendComboNumAchievement(int count)
	{
		// 連鎖数に関しての実績
		CheckAchievement(new int[] 
			{
				(int)AchievementID.Chain1,
				(int)AchievementID.Chain5
			},count);
	}

	public void SendTotalComboAchievement(int count)
	{
		CheckAchievement(new int[] 
			{
				(int)AchievementID.Chion1,
				(int)AchievementID.Chion200,
				(int)AchievementID.Chion5000,
				(int)AchievementID.Chion100000
			},count);
	}

	public void SendBuyGimicAchievement(int count)
	{
		CheckAchievement(new int[] 
			{
				(int)AchievementID.GimmickAcquisition1,
				(int)AchievementID.CapsuleToy1,
				(int)AchievementID.Journal1
			},count);
	}

	public void SendBuyRareGimicAchievement(int count)
	{
		CheckAchievement(new int[] 
			{
				(int)AchievementID.ToyShop1,
				(int)AchievementID.ToyShop1000,
				(int)AchievementID.ToyShop100000
			},count);
	}

	public void SendUseBuyGimicAchievement(int count)
	{
		CheckAchievement(new int[] 
			{
				(int)AchievementID.UseAcquiredGimmick1,
				(int)AchievementID.UseAcquiredGimmick1000,
				(int)AchievementID.UseAcquiredGimmick100000
			},count);
	}

	/// <summary>
	/// The count is an int, so it is compared against each threshold as stored in master data
	/// within int range.
	/// </summary>
	public void SendTotalGameScoreAchievement(int count)
	{
		CheckAchievement(new int[] 
			{
				(int)AchievementID.GameResult1000,
				(int)AchievementID.GameResult1000000,
				(int)AchievementID.GameResult100000000,
				(int)AchievementID.GameResult10000000000
			}, count);
	}

	/// <summary>
	/// リーダーボード表示
	/// </summary>
	public void ShowLeaderBoard()
	{
		// With no session, this starts a forced sign-in and returns, so the board is not shown on
		// this call.
		if (!Social.localUser.authenticated)
		{
			InitForce();
			return;
		}

		Social.ShowLeaderboardUI();
	}

	/// <summary>
	/// 実績表示
	/// </summary>
	public void ShowAchievement()
	{
		// With no session, this starts a forced sign-in and returns without showing the
		// achievements screen.
		if (!Social.localUser.authenticated)
		{
			InitForce();
			return;
		}

		Social.ShowAchievementsUI();
	}
}
