/// <summary>
/// プレイヤーが置くマップギミックのid（MapPieceStateData.GimicIdの値）
/// </summary>
public enum MapGimicId : int
{
	/// <summary>
	/// ResultViewController uses the raw values 101 to 104, so renumbering needs both places
	/// updated.
	/// </summary>
	LADDER = 101,               // ハシゴ（NpcChecker: GIMIC_LADDER_SIDE）
	DOG_BARK_DOOR = 102,        // 犬小屋（NpcChecker: GIMIC_DOG_HOUSE）
	SPRING = 103,               // バネ
	BANANA = 104,               // バナナ
	PUNCH_GUARD = 203,          // 目的地ガード（NpcChecker: GIMIC_DESTINATION_GUARD）
	BOND = 304,                 // 二股
	SUPER_DOG_BARK_DOOR = 305,  // スーパー犬小屋（NpcChecker: GIMIC_SUPER_DOG_HOUSE）
}
