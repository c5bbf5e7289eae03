/*
 * Runs a help dialog that lists item or NPC help entries in an infinite scroll list, switching
 * between two id arrays by the current list type. Show resets the close behaviour, pushes a
 * back-key callback, fills the id arrays once, builds the scroll on the first call and refreshes
 * it after that, then opens the dialog. ShowInGame and ShowIncludeTutorial call Show and then
 * overwrite the close callback, the resume flag or the tutorial button. The scroll calls
 * OnUpdateItem for each cell, which hides cells past the end of the list and otherwise sets up the
 * cell's HelpObject with the id at that index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ヘルプダイアログ.
/// </summary>
public class HelpDialogViewController : MonoBehaviour, IInfiniteScrollSetup
{
    /// <summary>
    /// Chooses which id array OnUpdateItem and the list buttons read; a new instance starts at NONE
    /// until Show sets ITEM.
    /// </summary>
    public enum LISTTYPE
    {
        NONE,
        ITEM,
        NPC,
    }

    [SerializeField]
    private DialogComponent m_Dialog;

    [SerializeField]
    private InfiniteScroll m_InfiniteScroll;

    [SerializeField]
    private ScrollRect m_ScrollRect;

    [SerializeField]
    private GameObject m_TutorialButton;

    /// <summary>
    /// Filled once on the first Show and kept afterwards; a scroll cell index maps straight to an
    /// index in these arrays.
    /// </summary>
    private int[] m_ItemIds;
    private int[] m_NpcIds;
    /// <summary>
    /// Set after InitForLimited so that later shows only refresh the scroll with UpdateList instead
    /// of setting it up again.
    /// </summary>
    private bool m_IsCreateList;

    private LISTTYPE m_Type;

    private Action m_CallbackTutorial;
    private Action m_CallbackClose; // 閉じるボタンのコールバック.

    /// <summary>
    /// When true, Hide calls GameSystem.Resume; ShowInGame clears it, so closing during play does
    /// not resume here.
    /// </summary>
    private bool m_IsCloseResume = true;

    /// <summary>
    /// 表示しているか.
    /// </summary>
    /// <returns>表示しているか</returns>
    public bool IsShow()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// アイテムヘルプの表示.
    /// </summary>
    public void Show()
    {
        // Reset here because ShowInGame and ShowIncludeTutorial set these only after Show returns,
        // so a plain Show drops any earlier caller's settings.
        m_IsCloseResume = true;
        m_CallbackClose = null;

        // A callback is pushed on every show and popped only by OnClickCloseButton or
        // OnClickTutorialButton; Hide by itself does not pop it.
        Singleton<GameSystem>.Instance.PushBackKeyCallback(() => { OnClickCloseButton(); });

        // The dialog always opens on the item list, even if the NPC list was open last time.
        m_Type = LISTTYPE.ITEM;

        if (m_ItemIds == null)
        {
            m_ItemIds = new int[]
            {
                2, 3, 4, 5, 6, 7, 
                101, 102, 103, 104, 
                201, 202, 203, 
                302, 305, 
                391, 401, 402, 403, 404, 405,
            };
        }

        if (m_NpcIds == null)
        {
            // Order matters: OnUpdateItem treats indices 0 to 6 as NPCs and indices 7 and 8 as
            // vehicles.
            m_NpcIds = new int[]
            {
                1, 2, 3, 4, 
                101, 
                1001, 1002,
                1, 2,
            };
        }

        // The list is sized for items here to match m_Type being set to ITEM above.
        if (m_IsCreateList)
        {
            m_InfiniteScroll.UpdateList(this, m_ItemIds.Length);
        }
        else
        {
            m_InfiniteScroll.InitForLimited(this, m_ScrollRect, m_ItemIds.Length);
            m_IsCreateList = true;
        }

        m_TutorialButton.gameObject.SetActive(false);

        m_Dialog.Show();
    }

    /// <summary>
    /// ゲーム中に表示.
    /// </summary>
    /// <param name="callbackClose">閉じるボタンのコールバック</param>
    public void ShowInGame(Action callbackClose)
    {
        Show();

        // These are assigned after Show because Show clears both fields.
        m_CallbackClose = callbackClose;
        m_IsCloseResume = false;
    }

    /// <summary>
    /// チュートリアルボタンを含めて表示.
    /// </summary>
    /// <param name="callbackTutorial">チュートリアルボタンのコールバック</param>
    /// <param name="callbackClose">閉じるボタンのコールバック</param>
    public void ShowIncludeTutorial(Action callbackTutorial, Action callbackClose)
    {
        Show();

        // m_IsCloseResume stays true on this path, so closing both resumes the game and runs the
        // callback.
        m_CallbackTutorial = callbackTutorial;
        m_CallbackClose = callbackClose;

        // Show has just hidden the button, so it is turned back on here.
        m_TutorialButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// ヘルプダイアログの非表示.
    /// </summary>
    public void Hide()
    {
        if (m_IsCloseResume == true)
        {
            Singleton<GameSystem>.Instance.Resume();
        }
        m_Dialog.Hide();
    }

    /// <summary>
    /// アイテムが作成された直後に呼ばれる delegate.
    /// </summary>
    public void OnPostSetupItems()
    {
        m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
    }

    /// <summary>
    /// アイテムを更新する必要がある間に呼ばれる delegate.
    /// </summary>
    /// <param name="itemCount"></param>
    /// <param name="obj"></param>
    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        if (m_Type == LISTTYPE.ITEM)
        {
            // Cells past the end of the list are hidden. With the 21 item ids, index 21 is
            // deactivated and index 20 stays visible.
            if (itemCount < 0 || itemCount >= m_ItemIds.Length)
            {
                obj.SetActive(false);
                return;
            }
        }
        else if (m_Type == LISTTYPE.NPC)
        {
            if (itemCount < 0 || itemCount >= m_NpcIds.Length)
            {
                obj.SetActive(false);
                return;
            }
        }

        // If m_Type is NONE, neither check above runs, and the else branch below handles the cell
        // as an NPC entry.
        obj.SetActive(true);

        var help = obj.GetComponent<HelpObject>();
        if (help == null)
        {
            return;
        }

        if (m_Type == LISTTYPE.ITEM)
        {
            if (m_ItemIds.Length <= itemCount)
            {
                return;
            }

            help.InitItem(m_ItemIds[itemCount]);
        }
        else
        {
            if (m_NpcIds.Length <= itemCount)
            {
                return;
            }

            // For example, index 6 calls InitNpc with m_NpcIds[6], which is 1002, and index 7
            // calls InitNpcVehicle with m_NpcIds[7], which is 1.
            if (itemCount <= 6)
            {
                // 最初の7つはNPC.
                help.InitNpc(m_NpcIds[itemCount]);
            }
            else
            {
                // 次の2つは乗り物.
                help.InitNpcVehicle(m_NpcIds[itemCount]);
            }

        }
    }

    /// <summary>
    /// ボタン：閉じる.
    /// </summary>
    public void OnClickCloseButton()
    {
        // The back-key callback is popped before Hide, which matches the push made in Show.
        Singleton<GameSystem>.Instance.PopBackKeyCallback();

        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_2_CLICK_CLOSE, 0.5f);

        Hide();

        // This runs after Hide, so the callback sees the dialog already hidden and the game
        // resumed when m_IsCloseResume is set.
        if (m_CallbackClose != null)
        {
            m_CallbackClose();
        }
    }

    /// <summary>
    /// ボタン：アイテム一覧.
    /// </summary>
    public void OnClickItemList()
    {
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);

        // Clicking the list that is already shown plays the sound but skips tracking and the list
        // refresh.
        if (m_Type == LISTTYPE.ITEM)
        {
            return;
        }

        // アイテム一覧トラッキング送信.
        Singleton<TapjoyManager>.Instance.Tracking("help", "help-item");

        m_Type = LISTTYPE.ITEM;

        // This reuses the scroll set up in Show and changes only the cell count.
        m_InfiniteScroll.UpdateList(this, m_ItemIds.Length);
    }

    /// <summary>
    /// ボタン：NPC一覧.
    /// </summary>
    public void OnClickNpcList()
    {
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);

        if (m_Type == LISTTYPE.NPC)
        {
            return;
        }

        // NPC一覧トラッキング送信.
        Singleton<TapjoyManager>.Instance.Tracking("help", "help-npc");

        m_Type = LISTTYPE.NPC;

        m_InfiniteScroll.UpdateList(this, m_NpcIds.Length);
    }

    /// <summary>
    /// ボタン：チュートリアル.
    /// </summary>
    public void OnClickTutorialButton()
    {
        // Hide may resume the game before the tutorial callback runs, because m_IsCloseResume
        // stays true on the ShowIncludeTutorial path.
        Singleton<GameSystem>.Instance.PopBackKeyCallback();
        Hide();

        // チュートリアルトラッキング送信.
        Singleton<TapjoyManager>.Instance.Tracking("help", "help-tutorial");

        if (m_CallbackTutorial == null)
        {
            return;
        }

        m_CallbackTutorial();
    }
}
