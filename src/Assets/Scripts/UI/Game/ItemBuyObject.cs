/*
 * Represents one item slot in the pre-game shop, holding its gimic id, cost and count plus three
 * purchase flags that decide how clicks behave. Clicking an unbought slot opens the shared
 * description dialog. That dialog's buy or ad path then sets a flag, switches the slot's images
 * and reports the slot index upward. Clicking a jewel-bought slot cancels and refunds it, while
 * ad-unlocked and free slots ignore clicks. Init both sets up the slot and resets it, and the
 * cancel path relies on that.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class ItemBuyObject : MonoBehaviour
{
    [SerializeField]
    private Image m_Image = null;

    [SerializeField]
    private Image m_SetImage = null;

    [SerializeField]
    private Image m_SelectedOn = null;

    [SerializeField]
    private Image m_SelectedOff = null;

    [SerializeField]
    private Image m_DisableImage = null;

    /// <summary>
    /// Receives m_Index; it is invoked after a jewel purchase or an ad unlock, but not on cancel or
    /// SetFree.
    /// </summary>
    private Action<int> m_CallbackBuy = null;

    private int m_Index = 0;
    private int m_Cost = 0;
    private int m_Count = 0;
    private int m_GimicId = 0;

    /// <summary>
    /// m_IsBuy marks a jewel purchase, m_IsGetAd an ad unlock, and m_IsFree a slot granted by
    /// SetFree.
    /// </summary>
    private bool m_IsBuy = false;
    private bool m_IsGetAd = false;
    private bool m_IsFree = false;

    //--------------------------------------------------------------------------
    // 初期化
    //--------------------------------------------------------------------------
    public void Init(int index, int gimicId, int cost, int count, Action<int> callbackBuy)
    {
        // Clearing the flags here lets OnClickButton reuse Init to undo a purchase while keeping
        // the same id, cost and count.
        m_IsBuy = false;
        m_IsGetAd = false;
        m_IsFree = false;
        m_Index = index;
        m_Cost = cost;
        m_GimicId = gimicId;
        m_Count = count;
        m_CallbackBuy = callbackBuy;

        // ギミックアイコン画像セット
        m_Image.sprite = Singleton<ResourceManager>.Instance.GetGimicIconSprite(gimicId);

        m_SetImage.gameObject.SetActive(false);

        // 選択された画像を非表示
        m_SelectedOn.gameObject.SetActive(false);

        // 選択されていない画像は表示
        m_SelectedOff.gameObject.SetActive(true);

        // ImageDisableは非表示
        m_DisableImage.gameObject.SetActive(false);
    }

    public int GetCount()
    {
        return m_Count;
    }
    public int GetCost()
    {
        return m_Cost;
    }

    /// <summary>
    /// True for any of the three flags, so free and ad-unlocked slots also count as bought in
    /// SetBuyItem and in the cost sum at game start.
    /// </summary>
    public bool IsBuy()
    {
        return m_IsBuy || m_IsGetAd || m_IsFree;
    }

    public int GetGimicId()
    {
        return m_GimicId;
    }

    /// <summary>
    /// Also shows the disable overlay, which only Init hides again.
    /// </summary>
    public void SetFree()
    {
        m_IsBuy = false;
        m_IsGetAd = false;
        m_IsFree = true;

        m_SetImage.gameObject.SetActive(true);
        // 選択された画像表示
        m_SelectedOn.gameObject.SetActive(true);

        // 選択されていない画像は非表示
        m_SelectedOff.gameObject.SetActive(false);

        // ImageDisableは表示
        m_DisableImage.gameObject.SetActive(true);
    }

    public void OnClickButton()
    {
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);

        // フリーの場合はボタン入力を受け付けない
        if (m_IsFree)
        {
            // Free slots are final: the click sound still plays but nothing else changes.
            return;
        }

        // 購入取り消し
        if (m_IsBuy == true)
        {
            // Undoes the jewel purchase made by the description dialog. Init resets the flags and
            // images, RecoverJewel returns the cost, and the negative amount offsets what the
            // dialog added to the tally, so a cost of 30 spent and then cancelled leaves the tally
            // unchanged.
            Init(m_Index, m_GimicId, m_Cost, m_Count, m_CallbackBuy);

            // 宝石を戻す
            Singleton<GameSystem>.Instance.RecoverJewel(m_Cost);
            Singleton<GameSystem>.Instance.AddUseJewelBeforeGameStart(-m_Cost);
            // Lowers the bought-gimic total that ItemBuyDialogViewController later reports at game
            // start.
            --Singleton<GameSystem>.Instance.GetUserRecordData().TotalCountBuyGimic;

            string adKey = "buy_cancel";

            Singleton<TapjoyManager>.Instance.Tracking(
                                                adKey, 
                                                adKey + "-total",
                                                MasterData.Gimics.Get(m_GimicId).name, 
                                                 null,
                                                0);
            return;
        }

        // 広告見た後は無反応
        if (m_IsGetAd)
        {
            // Ad unlocks cannot be cancelled, since no jewels were spent on them.
            return;
        }

        // This back-key handler is popped by the description dialog's Hide.
        Singleton<GameSystem>.Instance.PushBackKeyCallback(() =>
        {
            Singleton<DialogManager>.Instance.ItemBuyDescriptionDialog.Hide();
        });

        Singleton<DialogManager>.Instance.ItemBuyDescriptionDialog.Show(m_GimicId, m_Cost, 
        // 宝石で購入
        () => 
        {
            // The lambdas read m_GimicId and m_Cost when they run, so they use the slot's values
            // at that moment.
            string keyAd = string.Format("buy-{0}", MasterData.Gimics.Get(m_GimicId).name);
            Singleton<TapjoyManager>.Instance.Tracking(
                                                "buy", 
                                                keyAd, 
                                                m_Cost);
            Singleton<TapjoyManager>.Instance.Tracking(
                                                "buy", 
                                                "buy-total",
                                                keyAd, 
                                                 null,
                                                keyAd,
                                                m_Cost,
                                                 "total",
                                                m_Cost,
                                                null,
                                                0);

            // By the time this runs, the description dialog has already spent the jewels and
            // hidden itself.
            m_IsBuy = true;
            m_IsGetAd = false;

            m_SetImage.gameObject.SetActive(true);

            // 選択された画像表示
            m_SelectedOn.gameObject.SetActive(true);

            // 選択されていない画像は非表示
            m_SelectedOff.gameObject.SetActive(false);

            if (m_CallbackBuy == null) return;
            m_CallbackBuy(m_Index);
        },
        // 広告で購入
        () => 
        {
            m_IsBuy = false;
            m_IsGetAd = true;

            m_SetImage.gameObject.SetActive(true);

            // 選択された画像表示
            m_SelectedOn.gameObject.SetActive(true);

            // 選択されていない画像は非表示
            m_SelectedOff.gameObject.SetActive(false);

            if (m_CallbackBuy == null) return;
            m_CallbackBuy(m_Index);

        });
    }
}
