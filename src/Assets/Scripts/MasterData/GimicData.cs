/*
 * Gimmick master rows from the "gimics" table; lookups go through the inherited id-keyed Get,
 * ToArray and Count.
 */
using UnityEngine;

namespace MasterData
{
	public class GimicData : DataBase
	{
		public readonly string name;            // ギミック名（Tapjoyの記録用）
		public readonly int effect_value_1;     // 効果値1（効果時間・停止時間・スコアなど）
		public readonly int effect_value_2;     // 効果値2（犬の効果回数など）
		public readonly int cool_time;          // BEATギミックの発動までの時間（秒）
	}

	public class Gimics : ManagerBase<Gimics, GimicData>
	{
		public Gimics() : base("gimics") { }
	}
}
