/*
 * Row type for stage_npcs, where each row names an NPC, vehicle and gimmick id, plus the manager
 * bound to that table.
 */
using UnityEngine;

namespace MasterData
{
	public class StageNpcData : DataBase
	{
		public readonly int npc_id;             // 歩兵のid
		public readonly int npc_vehicle_id;     // 兵器のid
		public readonly int npc_gimic_id;       // ギミックのid
	}

	public class StageNpcs : ManagerBase<StageNpcs, StageNpcData>
	{
		public StageNpcs() : base("stage_npcs") { }
	}
}
