/*
 * Runs the in-game pause menu and its three buttons: resume, save-and-quit and help. Show pushes a
 * back-key callback that acts like the resume button, and Hide pops it, so each Show should be
 * matched by one Hide to keep the back-key stack in step. Init must supply the quit callback
 * first, or the quit button does nothing. Help hides the menu and calls Show again when the help
 * dialog's callback runs, which pushes a fresh back-key entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PauseDialogViewController : MonoBehaviour
{
    [SerializeField]
    private DialogComponent m_Dialog = null;

    [SerializeField]
    private GameObject[] m_ButtonList = null;

    [SerializeField]
    private Text m_ResumeText = null;

    [SerializeField]
    private Text m_QuitText = null;

    [SerializeField]
    private Text m_HelpText = null;

    /// <summary>
    /// Set only by Init; OnClickQuit checks it for null and invokes it after the save dialog is
    /// dismissed.
    /// </summary>
    private Action m_GameQuitCallback = null;

    //--------------------------------------------------------------------------
    // 初期化
    //--------------------------------------------------------------------------
    public void Init(Action gameQuitCallback)
    {
        m_GameQuitCallback = gameQuitCallback;
    }

    //--------------------------------------------------------------------------
    // UI制御
    //--------------------------------------------------------------------------
    public void Show()
    {
        m_Dialog.SetPosition(Vector3.zero);

        // Pressing back resumes the game; Hide pops this entry.
        Singleton<GameSystem>.Instance.PushBackKeyCallback(() =>
        {
            OnClickResume();
        });
        // Labels and fonts are fetched again on every Show, so they follow whatever the text
        // resources and font manager return at that moment.
        m_ResumeText.text = MasterData.TextResources.GetByKey("GAME_MENU_RESUME");
        m_ResumeText.font = Singleton<ResourceManager>.Instance.GetFont();
        m_QuitText.text = MasterData.TextResources.GetByKey("SAVE_AND_QUIT_BUTTON");
        m_QuitText.font = Singleton<ResourceManager>.Instance.GetFont();
        m_HelpText.text = MasterData.TextResources.GetByKey("GAME_MENU_HELP");
        m_HelpText.font = Singleton<ResourceManager>.Instance.GetFont();

        m_Dialog.Show();
    }
    public void Hide()
    {
        Singleton<GameSystem>.Instance.PopBackKeyCallback();
        m_Dialog.Hide();
    }
    public bool IsShow()
    {
        // Uses the GameObject's own active flag, so it can be true while a parent object is
        // inactive.
        return gameObject.activeSelf;
    }

    //--------------------------------------------------------------------------
    // ボタンイベント
    //--------------------------------------------------------------------------
    public void OnClickResume()
    {
        Singleton<SoundManager>.Instance.PlayBGM();

        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
        // Hide pops the back-key entry before the game resumes.
        Hide();
        Singleton<TapjoyManager>.Instance.Tracking(
            "pause",
            "pause-resume",
            1);
        Singleton<GameSystem>.Instance.Resume();
    }
    public void OnClickQuit()
    {
        // Without Init the click is ignored: no sound plays and the menu stays open.
        if (m_GameQuitCallback == null) return;

        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
        Hide();

        // Data is saved before the confirmation dialog appears; the quit callback runs only from
        // that dialog's callback, and every back-key callback is cleared afterwards.
        Singleton<GameSystem>.Instance.SaveGameRecordData();
        Singleton<DialogManager>.Instance.MessageDialogViewController.ShowSaveGameDataSimpleDialog(() =>
        {
            m_GameQuitCallback();
            Singleton<GameSystem>.Instance.ClearBackKeyCallback();
        });

        Singleton<TapjoyManager>.Instance.Tracking(
            "pause",
            "pause-quit",
            1);
    }
    public void OnClickHelp()
    {
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
        Hide();
        // Show pushes the back-key callback again when help closes.
        Singleton<DialogManager>.Instance.HelpDialogViewController.ShowInGame(() =>
        {
            Show();
        });
    }
}
