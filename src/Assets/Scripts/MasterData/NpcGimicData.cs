/*
 * Score rows for NPC gimmicks, loaded from the "npc_gimics" table.
 */
using UnityEngine;

namespace MasterData
{
	public class NpcGimicData : DataBase
	{
		public readonly int score;      // 撃破時に加算するスコア
	}

	public class NpcGimics : ManagerBase<NpcGimics, NpcGimicData>
	{
		public NpcGimics() : base("npc_gimics") { }
	}
}
