/// <summary>
/// 実績の対象になるBEATギミック（値はギミックid）
/// </summary>
public enum GimmickID
{
	Timebomb = 2,       // 時限爆弾
	Attackplus = 3,     // ダイナマイト
	Windup = 4,         // 電気ショック
	Goldenfrog = 5,     // 地雷
}
