/*
 * Row type for stage_waves, one row per wave of a stage with its NPC and beat counts, and a lookup
 * that collects all the waves of one stage.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MasterData
{
    public class StageWaveData : DataBase
    {
        public readonly int stage_id;       // stageId
        public readonly int wave_num;       // waveの順番
        public readonly int npc_count;      // 敵の出現するカウント
        public readonly int beat_count;     // ビートの出現するカウント
    }

    public class StageWaves : ManagerBase<StageWaves, StageWaveData>
    {
        public StageWaves() : base("stage_waves") { }


		/// <summary>
		/// StageIdからデータ群を取得
		/// </summary>
		public static StageWaveData[] GetsByStageId(int stageId)
		{
			List<StageWaveData> outputs = new List<StageWaveData>();
			var array = ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				// Rows come back in table order, not sorted by wave_num; a caller that needs wave
				// order must sort them or rely on how the table is ordered.
				if (array[i].stage_id == stageId)
				{
					outputs.Add(array[i]);
				}
			}
			return outputs.ToArray();
		}
	}
}
