/*
 * Defines rows of the stage_beats table, each placing a gimmick id in a stage from a given wave
 * with four column weights. The lookups filter those rows by stage, and optionally by wave,
 * through linear scans of ToArray.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MasterData
{
	public class StageBeatData : DataBase
	{
		public readonly int stage_id;       // ステージのid
		public readonly int gimic_id;       // ステージギミックのid
		public readonly int appear_wave;    // 出現するwave
		public readonly int area_a_weight;  // A列に出現する重み
		public readonly int area_b_weight;  // B列に出現する重み
		public readonly int area_c_weight;  // C列に出現する重み
		public readonly int area_d_weight;  // D列に出現する重み
	}

	public class StageBeats : ManagerBase<StageBeats, StageBeatData>
	{
		public StageBeats() : base("stage_beats") { }

		/// <summary>
		/// StageIdからデータ群を取得
		/// </summary>
		public static StageBeatData[] GetsByStageId(int stageId)
		{
			// Rows keep the order ToArray returns them in; when nothing matches, the result is an
			// empty array, never null.
			List<StageBeatData> outputs = new List<StageBeatData>();
			var array = ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].stage_id == stageId)
				{
					outputs.Add(array[i]);
				}
			}
			return outputs.ToArray();
		}

		public static StageBeatData[] GetsByStageIdWithWave(int stageId, int wave)
		{
			List<StageBeatData> outputs = new List<StageBeatData>();
			var array = ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				// The wave filter is cumulative: rows with appear_wave at or below wave are
				// included. With rows at waves 1 and 3, wave 2 returns only the first row and wave
				// 3 returns both.
				if (array[i].stage_id == stageId && array[i].appear_wave <= wave)
				{
					outputs.Add(array[i]);
				}
			}
			return outputs.ToArray();
		}
	}
}
