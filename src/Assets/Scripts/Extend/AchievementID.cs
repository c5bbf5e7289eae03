/// <summary>
/// 実績（値はマスター Achievements のid）
/// </summary>
public enum AchievementID
{
	// チュートリアル
	Tutorial = 1,

	// ログインボーナス
	LoginBonus1 = 2,
	/// <summary>
	/// Every member has an explicit value, so reordering lines changes no ids. The values 1 to 58
	/// are each used exactly once.
	/// </summary>
	LoginBonus7 = 3,
	LoginBonus30 = 4,
	LoginBonus90 = 5,

	// 無料ジェム
	DailyBonusComplete1 = 6,
	DailyBonusComplete50 = 7,
	DailyBonusComplete100 = 8,
	DailyTwitterGiftBox = 9,
	TotalDailyBonusComplete1000 = 10,

	// ジェム入手
	TotalGetJewel1 = 11,
	TotalGetJewel10 = 12,
	TotalGetJewelx100000 = 13,
	TotalGetJewelx1000000 = 14,
	TotalGetJewelx1000000000 = 15,

	// 到達ステージ
	GameScore80 = 16,
	GameScore5000 = 17,
	GameScore50000 = 18,
	GameScore500000 = 19,
	GameScore5000000 = 20,
	GameScore50000000 = 21,

	// 撃破数累計
	TotalKill1 = 22,
	TotalKill200 = 23,
	TotalKill10000 = 24,
	TotalKill100000 = 25,
	TotalKill1000000 = 26,
	TotalKill10000000 = 27,
	TotalKill100000000 = 28,
	TotalKill1000000000 = 29,

	// BEATギミックでの撃破
	HitEffect1 = 30,
	HitEffect5 = 31,
	ChargeUp1 = 32,
	ChargeUp100 = 33,
	Extension1 = 34,
	Extension100 = 35,

	// ハシゴ
	Ladder1 = 36,
	Ladder80 = 37,
	Ladder5000 = 38,
	Ladder50000 = 39,

	// コンボ数
	Chain1 = 40,
	Chain5 = 41,

	// コンボ累計
	Chion1 = 42,
	Chion200 = 43,
	Chion5000 = 44,
	Chion100000 = 45,

	// ギミック購入
	GimmickAcquisition1 = 46,
	CapsuleToy1 = 47,
	Journal1 = 48,

	// レアギミック入手
	ToyShop1 = 49,
	ToyShop1000 = 50,
	ToyShop100000 = 51,

	// 購入ギミック使用
	UseAcquiredGimmick1 = 52,
	UseAcquiredGimmick1000 = 53,
	UseAcquiredGimmick100000 = 54,

	// スコア累計
	GameResult1000 = 55,
	GameResult1000000 = 56,
	GameResult100000000 = 57,
	/// <summary>
	/// A master id above 58 still casts to AchievementID without error but matches no member, so
	/// Enum.IsDefined returns false for it.
	/// </summary>
	GameResult10000000000 = 58,
}
