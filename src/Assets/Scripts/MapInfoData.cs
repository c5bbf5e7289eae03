using System;
using System.Collections.Generic;

/// <summary>
/// マップファイル（Resources "Data/MapData/Stage{map_id}"）の中身
/// 横15 x 縦4 のマスを行ごとに並べたもの
/// </summary>
[Serializable]
public class MapInfoData
{
	public List<MapPieceInfo> MapPieceList = new List<MapPieceInfo>();
}

/// <summary>
/// マップファイルの1マス分
/// </summary>
[Serializable]
public class MapPieceInfo
{
	// マップ(地形)のid（0:地面なし）
	public int MapId;
	// 最初から置かれているギミックのid（0:なし）
	public int GimicId;
}
