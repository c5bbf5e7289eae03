// ゲーム全体で使う定数の置き場
// 既存コードは using エイリアスでのみ参照している（メンバーは未使用）
namespace Constant
{
	/// <summary>
	/// 共通定義
	/// </summary>
	public static class Define
	{
		/// <summary>
		/// ゲームの状態
		/// </summary>
		public enum GameState
		{
			NONE,
		}
	}

	/// <summary>
	/// マップギミック定義
	/// </summary>
	public static class MapGimic
	{
	}

	/// <summary>
	/// 敵キャラクター定義
	/// </summary>
	public static class EnemyCharacter
	{
	}

	/// <summary>
	/// ダメージ種別
	/// </summary>
	public static class DamageType
	{
	}

	/// <summary>
	/// ランク種別
	/// </summary>
	public static class RankType
	{
	}

	/// <summary>
	/// NPCスプライトのid
	/// </summary>
	public static class NpcSpriteId
	{
	}

	/// <summary>
	/// マップギミックスプライトのid
	/// </summary>
	public static class MapGimicSpriteId
	{
	}
}

namespace Constant.Manager
{
	public static class MapGimick
	{
		/// <summary>
		/// BEATギミックの種類（値はギミックid）
		/// </summary>
		public enum TYPE : int
		{
			BOMB = 2,           // 時限爆弾
			DYNAMITE = 3,       // ダイナマイト
			ELECTRO_SHOCK = 4,  // 電気ショック
		}
	}
}
