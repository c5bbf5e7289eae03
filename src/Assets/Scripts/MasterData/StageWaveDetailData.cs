/*
 * Row type for stage_wave_details. Each row describes one spawn step of a wave: up to three stage
 * NPC ids, a spawn delay and two column weights. A lookup collects the rows for one stage wave id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MasterData
{
	public class StageWaveDetailData : DataBase
	{
		public readonly int stage_wave_id;          // stageWaveのid
		public readonly int wave_order;             // 敵が湧く順番
		public readonly int stage_npc_id1;          // 湧く敵1
		public readonly int stage_npc_id2;          // 湧く敵2
		public readonly int stage_npc_id3;          // 湧く敵3
		public readonly float npc_spawn_delay;      // 敵が湧くまでの時間
		public readonly int npc_spawn_position_a;   // A列に出現する重み
		public readonly int npc_spawn_position_b;   // B列に出現する重み
	}

	public class StageWaveDetails : ManagerBase<StageWaveDetails, StageWaveDetailData>
	{
		public StageWaveDetails() : base("stage_wave_details") { }

		/// <summary>
		/// StageWaveIdからデータ群を取得
		/// </summary>
		public static StageWaveDetailData[] GetsByStageWaveId(int stageWaveId)
		{
			List<StageWaveDetailData> outputs = new List<StageWaveDetailData>();
			var array = ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				// Filters on stage_wave_id alone; results keep table order rather than being
				// sorted by wave_order, and no match yields an empty array.
				if (array[i].stage_wave_id == stageWaveId)
				{
					outputs.Add(array[i]);
				}
			}
			return outputs.ToArray();
		}

	}
}
