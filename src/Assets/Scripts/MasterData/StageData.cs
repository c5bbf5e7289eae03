/*
 * Row type for the stages master table, holding a name, map id and jewel cost, plus its manager
 * bound to the "stages" table name.
 */
using UnityEngine;

namespace MasterData
{
	public class StageData : DataBase
	{
		public readonly string name;    // ステージ名
		public readonly int map_id;     // マップ(背景)のid
		public readonly int cost;       // 開放に必要なジュエルの数
    }

    public class Stages : ManagerBase<Stages, StageData>
    {
        public Stages() : base("stages") { }
	}
}
