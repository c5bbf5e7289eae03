/*
 * Vehicle master rows from the "npc_vehicles" table, giving speed and score per vehicle id.
 */
using UnityEngine;

namespace MasterData
{
	public class NpcVehicleData : DataBase
	{
		public readonly float speed;    // 移動速度（乗っているNPCの速度を上書き）
		public readonly int score;      // 破壊時のスコア
	}

	public class NpcVehicles : ManagerBase<NpcVehicles, NpcVehicleData>
	{
		public NpcVehicles() : base("npc_vehicles") { }
	}
}
