/*
 * Serializable per-user profile holding jewels, login and bonus timestamps, settings, tutorial and
 * review flags, a bonus list, and two lists of NPC ids already seen. The constructor gives every
 * list a fresh empty instance, so callers can add to a new profile without null checks.
 * IsFirstAppeared both tests and records: it reports whether an id is new and appends it, so each
 * id returns true only once.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class UserData
{
	public string Name;                                         // ユーザーネーム
	public int Jewel;                                           // 持っているジュエルの数
	public int Ranking;                                         // 順位
	public long LoginTime;                                      // ユーザーがログインした時刻
	public long LoginBonusTime;                                 // ログインボーナスをうけた時刻
	public long FreeJewelBonusTime;                             // フリージュエルを受け取った時刻
	public int SoundSetting;                                    // サウンド有効or無効
	public string LanguageSetting;                              // 言語設定
	public bool IsFirstPlay;                                    // 始めて起動したかどうか
    public bool IsLaterReview;                                  // レビューしてくれなかったとき、後でするときに使用
    public long ReviewedTime;                                   // レビュー後した時間
    public int ShowReviewCount;                                // レビュー依頼が可能かどうかをしらべるため プレイ回数が一定回数を超えたらレビュー依頼
    public bool IsFinisehdTutorial;                             // チュートリアルを遊んだかどうか
	public bool IsCancelGpgs;                                   // GPGSにサインインしないことにした場合
	public List<UserBonusData> BonusDatas;                      // ボーナス
	public List<int> m_FirstAppearedNpc;                        // 初出です(Npcのid)
	public List<int> m_FirstAppearedNpcVehicle;                 // 初出です(NpcVehicleのid)

	public UserData()
	{
		Name = string.Empty;					                // ユーザーネーム
		Jewel = 0;							                // 持っているジュエルの数
		LoginTime = 0;						                // ユーザーがログインした時刻
		LoginBonusTime = 0;					                // ログインボーナスをうけた時刻
		FreeJewelBonusTime = 0;				                // フリージュエルを受け取った時刻
		// Sound starts at 1, the enabled value according to the field comment, while the numeric
		// timestamps and counters start at zero.
		SoundSetting = 1;					                // サウンドの設定初期値は有効にします
        ReviewedTime = 0;                                   // レビュー依頼をした時間
        ShowReviewCount = 0;                               // レビュー依頼ができるかどうかを調べるためのプレイ回数  
		// "en" is one of the codes TextResources.GetByKey switches on; a code it does not know
		// makes every lookup return the key itself.
		LanguageSetting = "en";				                // 言語設定の初期値

		IsFirstPlay = true;                                 // 起動が初めてかどうかフラグ
        IsLaterReview = false;                              // レビューしてくれなかったとき、次回起動時に、レビューを依頼するかどうかのフラグ
        IsFinisehdTutorial = false;                         // チュートリアルを遊んだかどうか
        IsCancelGpgs = false;                               // GPGSにサインインしないことにした場合

		BonusDatas = new List<UserBonusData>();             // ボーナスリストを作成
		m_FirstAppearedNpc = new List<int>();				// 初出Npc
		m_FirstAppearedNpcVehicle = new List<int>();		// 初出NpcVehicle
	}

	/// <summary>
	/// 初出かどうか
	/// </summary>
	public bool IsFirstAppeared(int npcId, int npcVehicleId)
	{
		// A nonzero vehicle id takes precedence, and npcId is then neither checked nor recorded.
		// Example: (5, 0) returns true and stores 5 in the NPC list; (5, 0) again returns false;
		// (5, 3) checks and stores only vehicle 3.
		if (npcVehicleId != 0)
		{
			for (int i = 0; i < m_FirstAppearedNpcVehicle.Count; i++)
			{
				if (npcVehicleId == m_FirstAppearedNpcVehicle[i])
				{
					return false;
				}
			}
			// Recording the id here means the next call with it returns false; the search is
			// linear, so its cost grows with the number of ids seen.
			m_FirstAppearedNpcVehicle.Add(npcVehicleId);
			return true;
		}

		for (int i = 0; i < m_FirstAppearedNpc.Count; i++)
		{
			if (npcId == m_FirstAppearedNpc[i])
			{
				return false;
			}
		}
		m_FirstAppearedNpc.Add(npcId);
		return true;
	}
}
