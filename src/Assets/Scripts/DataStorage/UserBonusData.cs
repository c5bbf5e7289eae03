/*
 * Serializable reward entry linked to an achievement. The copy constructor copies all five int
 * fields, so the new entry shares no state with its source.
 */
using System;

[Serializable]
public class UserBonusData
{
	public int BoxId;		     // アチーブメントのデータからとってきたBoxのid
	public int TypeId;		     // Achievementの種類を見に行く(Gameであつかっているenum値)
	public int RewardTypeId;	 // ボーナスの種類
	public int Count;		     // ボーナスの量
	public int AchievementId;    // Achievementテーブルのid

	public UserBonusData()
	{
	}

	public UserBonusData(UserBonusData data)
	{
		BoxId = data.BoxId;
		TypeId = data.TypeId;
		RewardTypeId = data.RewardTypeId;
		Count = data.Count;
		AchievementId = data.AchievementId;
	}
}
