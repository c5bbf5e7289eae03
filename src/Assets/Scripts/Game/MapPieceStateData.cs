/// <summary>
/// 盤面1マス分の状態
/// </summary>
public class MapPieceStateData
{
	#region 地形

	// マップ(地形)のid（0:地面なし, 1002:ゴール）
	public int MapId = 0;
	// 地面があるか
	public bool IsExistGround = false;

	#endregion

	#region ギミック

	// 置かれているギミックのid（0:なし）
	public int GimicId = 0;
	// ギミックの補助番号（ワープの対応番号など）
	public int GimicSubId = 0;
	// ギミックを表示しているMapGimicObjectの番号（-1:なし）
	public int MapGimicObjectId = -1;
	// NPCが上に乗っている
	public bool IsNpcOn = false;
	// ギミックが消える途中
	public bool IsOnGimicDisappear = false;
	// ギミック効果が発動中
	public bool IsOnUseGimic = false;

	#endregion

	#region BEATギミック（罠）

	// 置かれているBEATギミックのid（0:なし）
	public int GimicBeatId = 0;
	// BEATギミックを表示しているMapGimicBeatObjectの番号（-1:なし）
	public int MapGimicBeatObjectId = -1;

	#endregion

	/// <summary>
	/// ギミックの状態を初期化する（地形とBEATギミックは残す）
	/// </summary>
	public void Reset()
	{
		// Only the placed-gimic fields are cleared; MapId, IsExistGround and the BEAT fields are
		// kept. Object ids go back to -1, not 0, because 0 is a valid object index.
		GimicId = 0;
		GimicSubId = 0;
		MapGimicObjectId = -1;
		IsNpcOn = false;
		IsOnGimicDisappear = false;
		IsOnUseGimic = false;
	}

	/// <summary>
	/// BEATギミック（罠）の状態を初期化する（地形とギミックは残す）
	/// </summary>
	public void BeatGimicReset()
	{
		// Only the BEAT trap fields are cleared, leaving the terrain and any placed gimic.
		GimicBeatId = 0;
		MapGimicBeatObjectId = -1;
	}
}
