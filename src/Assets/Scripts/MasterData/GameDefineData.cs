/*
 * Named integer settings from the "game_defines" table, read by key.
 */
using UnityEngine;

namespace MasterData
{
	public class GameDefineData : DataBase
	{
		public readonly string key;     // 定義のキー（KEY_～）
		public readonly int value;      // 値
	}

	public class GameDefines : ManagerBase<GameDefines, GameDefineData>
	{
		public GameDefines() : base("game_defines") { }

		/// <summary>
		/// キーに対応する値を取得（無い場合は0）
		/// </summary>
		public static int GetByKey(string key)
		{
			var array = ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].key == key)
				{
					return array[i].value;
				}
			}

			// A missing key logs a warning and yields 0, so callers cannot tell it from a stored
			// 0.
			Debug.LogWarning("GameDefines: key not found " + key);
			return 0;
		}
	}
}
