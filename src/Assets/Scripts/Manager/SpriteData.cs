using System;
using UnityEngine;

/// <summary>
/// ResourceManagerに登録するスプライト1枚分
/// </summary>
[Serializable]
public class SpriteData
{
	// NPC・ギミックなどのid
	public int Id;
	// アクション番号
	public int ActionId;
	// アニメーション番号（1から）
	public int AnimId;
	// スプライト
	public Sprite Sprite;
}
