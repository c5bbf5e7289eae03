/*
 * Runs the pre-game item shop. Init fills the slots from a fixed shop list plus one weighted
 * random pick, and Show displays the shop with a back-key handler while players toggle purchases
 * on the ItemBuyObject slots. Starting the game bumps the play count, sends achievement and
 * tracking data, then runs the start callback. SetBuyItem is a separate call that applies each
 * bought slot's effect to the game views. Quitting refunds the jewels recorded in the GameSystem
 * before-game-start tally and reloads the saved record data.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class ItemBuyDialogViewController : MonoBehaviour
{
    [SerializeField]
    private GameObject m_GameStartButton = null;

    [SerializeField]
    private GameObject m_BackButton = null;

    [SerializeField]
    private GameObject m_SetAlreadyObject = null;

    [SerializeField]
    private ItemBuyObject[] m_ItemBuyObjects = null;

    [SerializeField]
    private DialogComponent m_DialogComponent = null;

    [SerializeField]
    private Text m_Message = null;

    /// <summary>
    /// Either callback may be null; the click handlers then skip the call after doing their other
    /// work.
    /// </summary>
    private Action m_CallbackGameStart = null;
    private Action m_CallbackQuit = null;

    //--------------------------------------------------------------------------
    // 初期化
    //--------------------------------------------------------------------------
    public void Init(Action callbackGameStart, Action callbackQuit)
    {
        m_CallbackGameStart = callbackGameStart;
        m_CallbackQuit = callbackQuit;

        // Each fixed entry goes to the slot with the same index, so a fixed list longer than the
        // slot array would index past its end.
        var set = MasterData.Shops.GetListForGameStartFix();
        for (int index=0; index<set.Length; index++)
        {
            m_ItemBuyObjects[index].Init(
                                        index,
                                        set[index].gimic_id,
                                        set[index].cost,
                                        set[index].count,
                                        CallbackBuyItem);
        }

        // ランダムアイテムをセット
        int totalRate = 0;
        int rate = 0;
        var setted = MasterData.Shops.GetListForGameStartRandom();
        for (int index = 0; index < setted.Length; index++)
        {
            totalRate += setted[index].weight;
        }

        // Random.Range with int arguments excludes the upper bound, so target falls in
        // 0..totalRate-1. For example, weights 5, 3, 2 give a total of 10; a target of 6 fails
        // 6<5, then passes 6<8, so the second entry is chosen.
        var target = UnityEngine.Random.Range(0, totalRate);
        for (int index = 0; index < setted.Length; index++)
        {
            rate += setted[index].weight;

            if(target < rate)
            {
                // The random pick always lands in slot 2, replacing whatever the fixed loop put
                // there. If the list is empty or every weight is zero, no entry matches and slot 2
                // keeps its earlier setup.
                m_ItemBuyObjects[2].Init(
                                        index,
                                        setted[index].gimic_id,
                                        setted[index].cost,
                                        setted[index].count,
                                        CallbackBuyItem);
                break;
            }
        }

    }

    /// <summary>
    /// Afterwards every slot ignores clicks and reports IsBuy as true, and because SetFree clears
    /// the paid flag, no cancel refund can happen.
    /// </summary>
    public void AllSetFree()
    {
        for (int index = 0; index < m_ItemBuyObjects.Length; index++)
        {
            m_ItemBuyObjects[index].SetFree();
        }
    }

    //--------------------------------------------------------------------------
    // UI制御
    //--------------------------------------------------------------------------
    public void Show()
    {
        // Resets the dialog position before showing it.
        m_DialogComponent.SetPosition(Vector3.zero);

        var playCount = Singleton<GameSystem>.Instance.GetUserRecordData().TotalPlayCount;
        // Players with fewer than 3 total plays see the pre-set marker and the free message;
        // everyone else sees the normal message.
        if (playCount < 3)
        {
            m_SetAlreadyObject.SetActive(true);
            m_Message.text = MasterData.TextResources.GetByKey("ITEM_BUY_DIALOG_FREE_MESSAGE");
        }
        else
        {
            m_SetAlreadyObject.SetActive(false);
            m_Message.text = MasterData.TextResources.GetByKey("ITEM_BUY_DIALOG_MESSAGE");
        }
        m_Message.font = Singleton<ResourceManager>.Instance.GetFont();

        // The handler runs OnClickQuit, which pops it again.
        Singleton<GameSystem>.Instance.PushBackKeyCallback(() =>
        {
            OnClickQuit();
        });
        m_DialogComponent.Show();
    }
    public void Hide()
    {
        m_DialogComponent.Hide();
    }
    public bool IsShow()
    {
        // Reports the GameObject's own active flag, not whether its parents are active.
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Runs after a slot is bought with jewels or unlocked by ad; it plays a click sound and
    /// records one more bought gimic in the user record.
    /// </summary>
    private void CallbackBuyItem(int index)
    {
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);

        Singleton<GameSystem>.Instance.GetUserRecordData().AddBuyGimic();
    }
    /// <summary>
    /// Applies an effect for every slot whose IsBuy is true, which includes free and ad-unlocked
    /// slots. Ids 201, 203 and 202 get dedicated handling, and any other id is passed with the
    /// slot's count to the gimic selector.
    /// </summary>
    public void SetBuyItem()
    {
        for (int i = 0; i < m_ItemBuyObjects.Length; i++)
        {
            if (m_ItemBuyObjects[i].IsBuy())
            {
                var gimicId = m_ItemBuyObjects[i].GetGimicId();
                switch (gimicId)
                {
                    // ライフ
                    case 201:
                        Singleton<GameSystem>.Instance.BuyIncreaseLife();
                        Singleton<ViewControllerManager>.Instance.LifeViewController.Init();
                        break;

                    // ガード設置アイテム
                    case 203:
                        Singleton<ViewControllerManager>.Instance.MapGimicViewController.SetAddGuardPoint();
                        Singleton<ViewControllerManager>.Instance.MapGimicViewController.SetGuard(gimicId);
                        break;

                    // ボーナスアイテム
                    case 202:
                        Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetActiveBonusObject(true);
                        break;

                    default:
                        Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetBuyGimicObject(gimicId, m_ItemBuyObjects[i].GetCount());
                        break;
                }
            }
        }
    }

    //--------------------------------------------------------------------------
    // ボタンイベント
    //--------------------------------------------------------------------------
    public void OnClickGameStart()
    {
        // Tutorial runs do not count toward the play count, which also drives the free-message
        // check in Show.
        if(
            !Singleton<GameSystem>.Instance.IsTutorial
        )
        {
            Singleton<GameSystem>.Instance.GetUserRecordData().AddPlayCount();
        }

        Hide();

        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);

        //課金アイテムの数を送る
        Singleton<GameCenterManager>.Instance.SendBuyGimicAchievement(
                            Singleton<GameSystem>.Instance.GetUserRecordData().TotalCountBuyGimic);

        // The jewel cost of starting stage id 1 is computed here only to be reported to tracking.
        var consumingJewel = Singleton<GameSystem>.Instance.CalcGameStartByStageId(1);
        Singleton<TapjoyManager>.Instance.Tracking(
                                            "use_jewel",
                                            "use_jewel-total",
                                            "game_start",
                                            string.Empty,
                                            "game_start",
                                            consumingJewel,
                                            null,
                                            0,
                                            null,
                                            0);
        int useJewel = 0;
        // Sums the listed cost of every slot whose IsBuy is true, for the item-set tracking event.
        for (var i = 0; i < m_ItemBuyObjects.Length; i++)
        {
            if (m_ItemBuyObjects[i].IsBuy())
            {
                useJewel += m_ItemBuyObjects[i].GetCost();
            }
        }
        // アイテム購入
        Singleton<TapjoyManager>.Instance.Tracking(
                                            "use_jewel",
                                            "use_jewel-total",
                                            "item_set",
                                            string.Empty,
                                            "item_set",
                                            useJewel,
                                            null,
                                            0,
                                            null,
                                            0);
        if (m_CallbackGameStart == null) return;
        m_CallbackGameStart();
    }
    public void OnClickQuit()
    {
        // Pops the back-key handler pushed in Show.
        Singleton<GameSystem>.Instance.PopBackKeyCallback();

        Hide();
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_2_CLICK_CLOSE, 0.5f);

        // 購入していた宝石
        var useJewel = Singleton<GameSystem>.Instance.GetUseJewelBeforeGameStart();
        // ゲーム開始前に宝石を返す
        Singleton<GameSystem>.Instance.RecoverJewel(useJewel);
        // Resetting right after the refund keeps a later quit from returning the same jewels
        // twice.
        Singleton<GameSystem>.Instance.ResetUseJewelBeforeGameStart();

        // 仮のデータを破棄し、元のデータに戻す
        Singleton<GameSystem>.Instance.LoadGameRecordData();

        if (m_CallbackQuit == null) return;
        m_CallbackQuit();
    }
}
