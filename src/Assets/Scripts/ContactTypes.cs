/// <summary>
/// 接触で発動するBEATギミックのid
/// </summary>
public static class ContactTypes
{
	public const int Mine = 5;  // 地雷
}
