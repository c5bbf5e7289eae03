/*
 * Sprite lookup over inspector-filled SpriteData lists: each getter scans linearly, matches on Id
 * and, for some lists, ActionId and AnimId, and returns the first hit or null. Map and result
 * textures are loaded from Resources by formatted path, and the font is chosen from the user's
 * language setting, so user data must exist before GetFont runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceManager : Singleton<ResourceManager> 
{

	// Actionシートからキャラクターモーション
	public List<SpriteData> m_NpcList;

	// Actionシートから敵が使用するギミックシートを作成する
	public List<SpriteData> m_NpcGimicList;

	// Actionシートからプレイヤーキャラクターの乗り物のPACを作る
	public List<SpriteData> m_NpcVehicleList;

	// Actionシートからギミック
	public List<SpriteData> m_GimicList;

	// ギミックのアイコンリスト
	public List<SpriteData> m_GimicIconList;

	// マップ地形のリスト
	public List<SpriteData> m_MapGroundList;

	[SerializeField]
	private Font		m_EnglishFont;	

	[SerializeField]
	private Font		m_CommonFont;	
		
	public Sprite GetMapGimicSprite(int gimicId)
	{
		return GetMapGimicSprite(gimicId, 1);
	}

	/// <summary>
	/// Returns the first entry matching both id and action; the one-argument overload asks for
	/// action 1.
	/// </summary>
	public Sprite GetMapGimicSprite(int gimicId, int actionIndex)
	{
		for (int i = 0; i < m_GimicList.Count; ++i)
		{
			SpriteData spriteData = m_GimicList[i];

			if (spriteData.Id != gimicId)
			{
				continue;
			}

			if (spriteData.ActionId != actionIndex)
			{
				continue;
			}

			return spriteData.Sprite;
		}

		return null;
	}
		
	public Sprite GetNpcSprite(int npcId, int actionIndex, int animIndex)
	{
		for (int i = 0; i < m_NpcList.Count; ++i)
		{
			SpriteData spriteData = m_NpcList[i];

			if (spriteData.Id != npcId)
			{
				continue;
			}

			if (spriteData.ActionId != actionIndex)
			{
				continue;
			}

			// animIndex is zero-based while AnimId is one-based, so animIndex 0 matches AnimId 1;
			// the vehicle lookup below does the same.
			if (spriteData.AnimId != animIndex + 1)
			{
				continue;
			}

			return spriteData.Sprite;
		}

		return null;
	}

	public Sprite GetNpcGimicSprite(int npcGimicId)
	{
		for (int i = 0; i < m_NpcGimicList.Count; ++i)
		{
			SpriteData spriteData = m_NpcGimicList[i];

			if (spriteData.Id != npcGimicId)
			{
				continue;
			}

			// Matches on id alone, so the first entry for the gimmick is returned whatever its
			// action.
			return spriteData.Sprite;
		}

		return null;
	}
		
	public Sprite GetNpcVehicleSprite(int npcVehicleId, int index, int anim)
	{
		for (int i = 0; i < m_NpcVehicleList.Count; ++i)
		{
			SpriteData spriteData = m_NpcVehicleList[i];

			if (spriteData.Id != npcVehicleId)
			{
				continue;
			}

			if (spriteData.ActionId != index)
			{
				continue;
			}

			if (spriteData.AnimId != anim + 1)
			{
				continue;
			}

			return spriteData.Sprite;
		}

		return null;
	}

	public Sprite GetGimicIconSprite(int gimicId)
	{
		for (int i = 0; i < m_GimicIconList.Count; ++i)
		{
			SpriteData spriteData = m_GimicIconList[i];

			if (spriteData.Id != gimicId)
			{
				continue;
			}

			// Only entries with ActionId 1 are returned here; GetGimicIconOffSprite uses ActionId
			// 2 for the same id.
			if (spriteData.ActionId != 1)
			{
				continue;
			}

			return spriteData.Sprite;
		}

		return null;        
	}

	public Sprite GetGimicIconOffSprite(int gimicId)
	{
		for (int i = 0; i < m_GimicIconList.Count; ++i)
		{
			SpriteData spriteData = m_GimicIconList[i];

			if (spriteData.Id != gimicId)
			{
				continue;
			}

			if (spriteData.ActionId != 2)
			{
				continue;
			}

			return spriteData.Sprite;
		}

		return null;        
	}

	public Sprite GetMapGroundSprite(int mapId)
	{
		for (int i = 0; i < m_MapGroundList.Count; ++i)
		{
			SpriteData spriteData = m_MapGroundList[i];

			if (spriteData.Id != mapId)
			{
				continue;
			}

			return spriteData.Sprite;
		}

		return null;
	}

	public Texture2D LoadMapTexture(int mapId)
	{
		// D2 pads to two digits, so mapId 3 gives "Map/game_bg_03"; Resources.Load returns null if
		// no asset exists.
		string path = string.Format("Map/game_bg_{0:D2}", mapId);
		return Resources.Load<Texture2D>(path);
	}

	public Texture2D LoadResultIconTexture(int resultIconId)
	{
		string path = string.Format("Result/result_icon_{0}", resultIconId);
		return Resources.Load<Texture2D>(path);
	}

	public Font GetFont ()
	{
		// The jp, zh_tw, zh_cn, ko and th settings get m_CommonFont, and all others get
		// m_EnglishFont.
		string lang = Singleton<GameSystem>.Instance.GetUserData().LanguageSetting;
		switch(lang)
		{
		case "jp":
		case "zh_tw":
		case "zh_cn":
		case "ko":
		case "th":
			return m_CommonFont;
		default:
			return m_EnglishFont;
		}
	}

	public Font GetEnglishFont ()
	{
		return m_EnglishFont;
	}
}
