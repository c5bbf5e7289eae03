/// <summary>
/// 実績の対象になるBEATギミック（値はギミックid）
/// </summary>
public enum GimmickID
{
	/// <summary>
	/// These values are passed on as m_DefeatBeatGimicId. In ProcDead, 2, 3 and 5 play the bomb
	/// death and 4 matches NPC_DEAD_REASON.ELECTRO.
	/// </summary>
	Timebomb = 2,       // 時限爆弾
	Dynamite = 3,       // ダイナマイト
	ElectroShock = 4,   // 電気ショック
	Mine = 5,           // 地雷
}
