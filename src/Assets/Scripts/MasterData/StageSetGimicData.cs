/*
 * Row type linking stage ids to gimmick ids in stage_set_gimics, and a lookup that returns every
 * row for one stage by scanning all rows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MasterData
{
	public class StageSetGimicData : DataBase
	{
		public readonly int stage_id;   // ステージのid
		public readonly int gimic_id;   // ギミックのid
    }

    public class StageSetGimics : ManagerBase<StageSetGimics, StageSetGimicData>
    {
        public StageSetGimics() : base("stage_set_gimics") { }

		/// <summary>
		/// StageIdからデータ群を取得
		/// </summary>
		public static StageSetGimicData[] GetsByStageId(int stageId)
		{
			List<StageSetGimicData> outputs = new List<StageSetGimicData>();
			var array = ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				// Every matching row is kept, so a gimmick listed twice for a stage comes back
				// twice; when nothing matches, the result is an empty array.
				if (array[i].stage_id == stageId)
				{
					outputs.Add(array[i]);
				}
			}
			return outputs.ToArray();
		}
	}
}
