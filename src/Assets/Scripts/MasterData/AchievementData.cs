/*
 * Achievement master rows, looked up by platform achievement key rather than by id.
 */
using UnityEngine;

namespace MasterData
{
	public class AchievementData : DataBase
	{
		public readonly long value;         // 達成に必要な数（100億まであるのでlong）
		public readonly string android_key; // Google Play Games の実績id
		public readonly int reward_type;    // 報酬の種類（UserBonusData.RewardTypeId）
		public readonly int reward_count;   // 報酬の数
	}

	public class Achievements : ManagerBase<Achievements, AchievementData>
	{
		public Achievements() : base("achievements") { }

		/// <summary>
		/// 実績のキー（android_key）からデータを取得（無い場合はnull）
		/// </summary>
		public static AchievementData GetDataByAchievementKey(string key)
		{
			// Scans rows in table order and returns the first whose android_key equals key; null
			// when none matches, or when no Achievements instance has loaded the table yet.
			var array = ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].android_key == key)
				{
					return array[i];
				}
			}
			return null;
		}
	}
}
