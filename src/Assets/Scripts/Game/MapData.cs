/// <summary>
/// マップの定義
/// </summary>
public class MapData
{
	/// <summary>
	/// ギミックのid（マスター Gimics のid）
	/// </summary>
	public static class MP_GIMIC_TYPE
	{
		/// <summary>
		/// A value absent from the Gimics table makes MasterData.Gimics.Get return null.
		/// </summary>
		public const int CAR_ELECTRO_SHOCK = 4; // 電気ショック（アクション5,6が感電エフェクト）
		public const int BOMB = 401;            // 全体爆弾
		public const int BOMB_HORIZONTAL = 402; // 横一列爆弾
		public const int BOMB_VERTICAL = 403;   // 縦一列爆弾
		public const int ICE = 405;             // 氷（全体停止）
	}
}
