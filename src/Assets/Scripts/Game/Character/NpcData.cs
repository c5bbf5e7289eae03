/// <summary>
/// NPCの定義
/// </summary>
public class NpcData
{
	/// <summary>
	/// NPCのid（マスター Npcs のid）
	/// </summary>
	public static class NPC_ID
	{
		public const int A = 1;             // 通常
		public const int D = 2;             // 赤ちゃん（NpcChecker: NPC_BOY）
		public const int G = 3;             // 太っちょ（NpcChecker: NPC_FAT）
		public const int J = 4;             // 通常
		/// <summary>
		/// ALLY, ADITEM and ADHEART are compared by id in NpcObject for scoring, life loss and
		/// bonus counts.
		/// </summary>
		public const int ALLY = 101;        // 味方（ゴールでスコア、倒すとライフ減）
		public const int ADITEM = 1001;     // アイテムを落とす
		public const int ADHEART = 1002;    // ハートを落とす
	}
}
