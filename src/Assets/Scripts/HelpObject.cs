/*
 * Fills a help panel with an icon and localized description for an item, an NPC or an NPC vehicle.
 * Each Init method sets the sprite at native size, looks up the text by an id-based key, and
 * applies the shared font with a size reduced when big fonts are on.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ヘルプオブジェクト.
/// </summary>
public class HelpObject : MonoBehaviour
{
    [SerializeField]
    private Image m_Image;

    [SerializeField]
    private Text m_TextName;

    [SerializeField]
    private Text m_TextDescription;

    /// <summary>
    /// アイテムヘルプの初期化.
    /// </summary>
    /// <param name="gimicId">アイテムID</param>
    public void InitItem(int gimicId)
    {
        // Falls back to the map-gimic sprite when no icon sprite exists for the id.
        var sprite = Singleton<ResourceManager>.Instance.GetGimicIconSprite(gimicId);
        if (sprite == null)
        {
            sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite(gimicId);
        }

        m_Image.sprite = sprite;
        m_Image.SetNativeSize();

        // The key is built from the id, so for example id 5 reads GIMIC_DESCRIPTION_ID_5.
        var key = string.Format("GIMIC_DESCRIPTION_ID_{0}", gimicId);
        var text = MasterData.TextResources.GetByKey(key);
        m_TextDescription.text = text;
        m_TextDescription.font = Singleton<ResourceManager>.Instance.GetFont();
        // Uses 45 normally and 40 when big fonts are enabled, presumably so the larger glyphs
        // still fit.
        m_TextDescription.fontSize = 45;
        if (Singleton<GameSystem>.Instance.IsBigFont() == true)
        {
            m_TextDescription.fontSize = 40;
        }

        // 画像の位置を調整.
        m_Image.rectTransform.anchoredPosition = new Vector3(-420.0f, 0.0f, 0.0f);
        // Ids without a case keep (-420, 0). Ids 2, 5 and 7 are raised by 50, id 3 by 60 and id 4
        // by 70, and id 6 also moves right to x = -370.
        switch (gimicId)
        {
            case 2:
            case 5:
            case 7:
                m_Image.rectTransform.anchoredPosition = new Vector3(-420.0f, 50.0f, 0.0f);
                break;

            case 3:
                m_Image.rectTransform.anchoredPosition = new Vector3(-420.0f, 60.0f, 0.0f);
                break;

            case 4:
                m_Image.rectTransform.anchoredPosition = new Vector3(-420.0f, 70.0f, 0.0f);
                break;

            case 6:
                m_Image.rectTransform.anchoredPosition = new Vector3(-370.0f, 40.0f, 0.0f);
                break;
        }
    }

    /// <summary>
    /// NPCヘルプの初期化.
    /// </summary>
    /// <param name="npcId">NPC ID</param>
    public void InitNpc(int npcId)
    {
        // Resets the position first, because an earlier InitItem call on the same object may have
        // left an offset.
        m_Image.rectTransform.anchoredPosition = new Vector3(-420.0f, 0.0f, 0.0f);

        var sprite = Singleton<ResourceManager>.Instance.GetNpcSprite(npcId, 2, 1);
        m_Image.sprite = sprite;
        m_Image.SetNativeSize();

        var key = string.Format("NPC_DESCRIPTION_ID_{0}", npcId);
        var text = MasterData.TextResources.GetByKey(key);

        m_TextDescription.text = text;
        m_TextDescription.font = Singleton<ResourceManager>.Instance.GetFont();
        m_TextDescription.fontSize = 45;
        if (Singleton<GameSystem>.Instance.IsBigFont() == true)
        {
            m_TextDescription.fontSize = 40;
        }
    }

    /// <summary>
    /// NPC乗り物ヘルプの初期化.
    /// </summary>
    /// <param name="npcVehicleId">NPC乗り物ID</param>
    public void InitNpcVehicle(int npcVehicleId)
    {
        // Resets the position for the same reason as InitNpc; vehicles have no per-id offset.
        m_Image.rectTransform.anchoredPosition = new Vector3(-420.0f, 0.0f, 0.0f);

        var sprite = Singleton<ResourceManager>.Instance.GetNpcVehicleSprite(npcVehicleId, 2, 1);
        m_Image.sprite = sprite;
        m_Image.SetNativeSize();

        var key = string.Format("NPC_VEHICLE_DESCRIPTION_ID_{0}", npcVehicleId);
        var text = MasterData.TextResources.GetByKey(key);

        m_TextDescription.text = text;
        m_TextDescription.font = Singleton<ResourceManager>.Instance.GetFont();
        m_TextDescription.fontSize = 45;
        if (Singleton<GameSystem>.Instance.IsBigFont() == true)
        {
            m_TextDescription.fontSize = 40;
        }
    }
}
