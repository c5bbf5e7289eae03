/*
 * NPC master rows from the "npcs" table, holding endurance, speed and score and looked up by id
 * through the inherited Get.
 */
using UnityEngine;

namespace MasterData
{
	// 名前はグローバルの NpcData（NPC_ID定義）と分けている
	public class NpcMasterData : DataBase
	{
		public readonly int endurance;  // 耐久力（BEATギミックを受けられる回数）
		public readonly float speed;    // 移動速度
		public readonly int score;      // 撃破時のスコア
	}

	public class Npcs : ManagerBase<Npcs, NpcMasterData>
	{
		public Npcs() : base("npcs") { }
	}
}
