/*
 * Serializable lifetime statistics: running totals and best-ever values for plays, kills, combos,
 * bonuses, jewels and gimmicks. The Add methods raise a total, and all but AddPlayCount first
 * return early when it already equals int.MaxValue, so the total stays at that ceiling. The Set
 * methods keep the larger of the stored and given value, and several report whether the record
 * improved so the caller can react to a new best. Most methods then force a value equal to
 * int.MinValue or int.MaxValue to int.MaxValue.
 */
using System;

[Serializable]
public class UserRecordData
{
	public int TotalPlayCount;          //   "今までゲームをプレイした回数を蓄積する"
	public int TotalKillNpc;            //   "敵を今まで倒した数の合計を蓄積する"
	public int TotalComboPlayCount;     //   "コンボ数を伸ばしていた回数を蓄積する"
	public int TotalLoginBonusCount;    //   "ログインボーナスを受け取った回数を蓄積する"
	public int TotalGetFreeJewelCount;  //   "無料ジュエルを受け取った回数を蓄積する"
	public int TotalJewelCount;         //   "今までゲームで獲得したジュエルを蓄積する"
	public int TotalSetLadderCount;     //   "ステージのギミック「はしご」を今まで配置した数を蓄積する"
	public int TotalCountGetRareGimic;     //   "レアギミックを今まで入手した数を蓄積する"
	public int TotalCountBuyGimic;      //   "ギミックを今まで購入した数を蓄積する"
	public int MaxStage;                //   "一番最大で行けたステージを記録する"
	public int MaxStageWithOutContinue; //   "一番最大で行けたステージをコンティニューせずに記録する"
	public int MaxComboCount;           //   "限界を超えたダメージを与えたコンボ数"
	public int MaxScore;                //   "最大のスコア数"
	public int MaxScoreWithOutContinue; //   "一番スコアが大きなコンティニューせずに取得した記録"
	public int MaxKillNpc;              //   "一番最大で倒した敵の数"

	public UserRecordData()
	{
	}

	/// <summary>
	/// ゲームをプレイした回数を登録
	/// </summary>
    public void AddPlayCount()
	{
		// There is no early return here. A total at int.MaxValue wraps to int.MinValue in an
		// unchecked context, and the check below turns it back into int.MaxValue, so the count
		// still stops at the ceiling.
		TotalPlayCount += 1;
		if (TotalPlayCount == int.MaxValue || TotalPlayCount == int.MinValue)
		{
			TotalPlayCount = int.MaxValue;
		}
    }

	/// <summary>
	/// コンボした回数を登録
	/// </summary>
	public void AddComboPlayCount()
	{
		// At int.MaxValue the call does nothing, so the increment never wraps to int.MinValue and
		// the count stays at the ceiling.
		if (TotalComboPlayCount == int.MaxValue)
		{
			return;
		}
		TotalComboPlayCount += 1;
		if (TotalComboPlayCount == int.MaxValue || TotalComboPlayCount == int.MinValue)
		{
			TotalComboPlayCount = int.MaxValue;
		}
	}

	/// <summary>
	/// ログインボーナスを受けとった回数を登録
	/// </summary>
	public void AddLoginBonus()
	{
		if (TotalLoginBonusCount == int.MaxValue)
		{
			return;
		}
		TotalLoginBonusCount += 1;
		if (TotalLoginBonusCount == int.MaxValue || TotalLoginBonusCount == int.MinValue)
		{
			TotalLoginBonusCount = int.MaxValue;
		}
	}

	/// <summary>
	/// 無料ジュエルを受け取った回数を登録
	/// </summary>
	public void AddGetFreeJewelCount()
	{
		if (TotalGetFreeJewelCount == int.MaxValue)
		{
			return;
		}
		TotalGetFreeJewelCount += 1;
		if (TotalGetFreeJewelCount == int.MaxValue || TotalGetFreeJewelCount == int.MinValue)
		{
			TotalGetFreeJewelCount = int.MaxValue;
		}
	}

    /// <summary>
    /// 得たジュエルを登録
    /// </summary>
    public void AddJewelCount(int count)
	{
		if (TotalJewelCount == int.MaxValue)
		{
			return;
		}
		TotalJewelCount += count;
		// Only a result exactly equal to int.MinValue or int.MaxValue is mapped to int.MaxValue.
		// Example: 100 plus 50 gives 150, which passes through unchanged.
		if (TotalJewelCount == int.MaxValue || TotalJewelCount == int.MinValue)
		{
			TotalJewelCount = int.MaxValue;
		}
	}

	/// <summary>
	/// はしごを使った場合　AddUseLadderCount() を関数を呼んで登録
	/// </summary>
	public void AddUseLadderCount()
	{
		if (TotalSetLadderCount == int.MaxValue)
		{
			return;
		}
		TotalSetLadderCount += 1;
		if (TotalSetLadderCount == int.MaxValue || TotalSetLadderCount == int.MinValue)
		{
			TotalSetLadderCount = int.MaxValue;
		}
	}

	/// <summary>
	/// Npcを倒した回数
	/// </summary>
	public void AddKillNpc()
	{
		if (TotalKillNpc == int.MaxValue)
		{
			return;
		}
		// Adds one defeated NPC to the lifetime total; SetMaxKillNpc separately keeps the best
		// single count.
		TotalKillNpc += 1;
		if (TotalKillNpc == int.MaxValue || TotalKillNpc == int.MinValue)
		{
			TotalKillNpc = int.MaxValue;
		}
	}

	/// <summary>
	/// ギミックを購入した数
	/// </summary>
	public void AddBuyGimic()
	{
		if (TotalCountBuyGimic == int.MaxValue)
		{
			return;
		}
		TotalCountBuyGimic += 1;
		if (TotalCountBuyGimic == int.MaxValue || TotalCountBuyGimic == int.MinValue)
		{
			TotalCountBuyGimic = int.MaxValue;
		}
	}

	/// <summary>
	/// ギミックを入手した数
	/// </summary>
	public void AddGetRareGimic()
	{
		if (TotalCountGetRareGimic == int.MaxValue)
		{
			return;
		}
		TotalCountGetRareGimic += 1;
		if (TotalCountGetRareGimic == int.MaxValue || TotalCountGetRareGimic == int.MinValue)
		{
			TotalCountGetRareGimic = int.MaxValue;
		}
	}

	/// <summary>
	/// 一番進んだ場合、更新されたかどうかを返却
	/// </summary>
	public bool SetMaxStage(int stage)
	{
		bool isUpdate = false;
		// A stage must be strictly greater: an equal value leaves MaxStage unchanged and returns
		// false. Example: with MaxStage 4, stage 5 stores 5 and returns true; stage 5 again
		// returns false.
		if (MaxStage < stage)
		{
			MaxStage = stage;
			isUpdate = true;
		}
		if (MaxStage == int.MaxValue || MaxStage == int.MinValue)
		{
			MaxStage = int.MaxValue;
		}
		return isUpdate;
	}

	/// <summary>
	/// コンティニューせずに一番進んだステージを記録
	/// </summary>
	public void SetMaxStageWithOutContinue(int Stage)
	{
		// Same strict-maximum rule as SetMaxStage, but it returns nothing, so the caller cannot
		// tell whether the record improved.
		if (MaxStageWithOutContinue < Stage)
		{
			MaxStageWithOutContinue = Stage;
		}
		if (MaxStageWithOutContinue == int.MaxValue || MaxStageWithOutContinue == int.MinValue)
		{
			MaxStageWithOutContinue = int.MaxValue;
		}
	}

	/// <summary>
	/// 最大スコアの場合、更新されたかどうかを返却
	/// </summary>
	public bool SetMaxScore(int score)
	{
		bool isUpdate = false;
		// Example: with MaxScore 1200, a score of 900 keeps 1200 and returns false; 1500 is stored
		// and returns true.
		if (MaxScore < score)
		{
			MaxScore = score;
			isUpdate = true;
		}
		if (MaxScore == int.MaxValue || MaxScore == int.MinValue)
		{
			MaxScore = int.MaxValue;
		}
		return isUpdate;
	}

	/// <summary>
	/// コンティニューせずに取得した最大スコアを記録
	/// </summary>
	public void SetMaxScoreWithOutContinue(int score)
	{
		// The field starts at 0 and only strictly larger values replace it, so a negative score is
		// never stored.
		if (MaxScoreWithOutContinue < score)
		{
			MaxScoreWithOutContinue = score;
		}
		if (MaxScoreWithOutContinue == int.MaxValue || MaxScoreWithOutContinue == int.MinValue)
		{
			MaxScoreWithOutContinue = int.MaxValue;
		}
	}

	/// <summary>
	/// 最大コンボした場合、更新されたかどうかを返却
	/// </summary>
	public bool SetMaxCombo(int combo)
	{
		bool isUpdate = false;
		// Returns true only when combo strictly exceeds the stored best; an equal combo leaves
		// isUpdate false.
		if (MaxComboCount < combo)
		{
			MaxComboCount = combo;
			isUpdate = true;
		}
		if (MaxScoreWithOutContinue == int.MaxValue || MaxScoreWithOutContinue == int.MinValue)
		{
			MaxScoreWithOutContinue = int.MaxValue;
		}
		return isUpdate;
	}

	/// <summary>
	/// 最大Npcを倒した場合、更新されたかどうかを返却
	/// </summary>
	public bool SetMaxKillNpc(int killNpc)
	{
		bool isUpdate = false;
		// A per-run best, kept apart from TotalKillNpc, which AddKillNpc raises one at a time.
		if (MaxKillNpc < killNpc)
		{
			MaxKillNpc = killNpc;
			isUpdate = true;
		}
		if (MaxKillNpc == int.MaxValue || MaxKillNpc == int.MinValue)
		{
			MaxKillNpc = int.MaxValue;
		}
		return isUpdate;
	}
}
