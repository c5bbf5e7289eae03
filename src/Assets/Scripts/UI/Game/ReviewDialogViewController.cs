/*
 * Shows a prompt asking the player to rate the game and handles its three answers. Show pushes a
 * back-key callback that behaves like the later button, and each answer pops it before hiding the
 * dialog. Every Show adds one to ShowReviewCount, and each answer sends a tracking event tagged
 * "view_N", where N is that count. The rate answer stores today's date, saves and opens the store
 * page. The mail and later answers set IsLaterReview and save; mail also opens a mail client.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReviewDialogViewController : MonoBehaviour
{
    [SerializeField]
    private DialogComponent m_Dialog = null;

    [SerializeField]
    private GameObject m_ButtonYes = null;

    [SerializeField]
    private GameObject m_ButtonNo = null;

    [SerializeField]
    private Text m_MessageText = null;

    [SerializeField]
    private Text m_ReviewButtonText = null;

    [SerializeField]
    private Text m_NoReviewButtonText = null;

    [SerializeField]
    private Text m_LaterButtonText = null;

    //--------------------------------------------------------------------------
    // テキストセット
    //--------------------------------------------------------------------------
    private void SetTexts()
    {
        // Text and fonts are reloaded on every Show through this method.
        m_MessageText.text = MasterData.TextResources.GetByKey("REVIEW_DIALOG_MESSAGE");
        m_MessageText.font = Singleton<ResourceManager>.Instance.GetFont();
        m_ReviewButtonText.text = MasterData.TextResources.GetByKey("REVIEW_BUTTON_LABEL");
        m_ReviewButtonText.font = Singleton<ResourceManager>.Instance.GetFont();
        m_NoReviewButtonText.text = MasterData.TextResources.GetByKey("NO_REVIEW_BUTTON_LABEL");
        m_NoReviewButtonText.font = Singleton<ResourceManager>.Instance.GetFont();
        m_LaterButtonText.text = MasterData.TextResources.GetByKey("REVIEW_LATER");
        m_LaterButtonText.font = Singleton<ResourceManager>.Instance.GetFont();
    }

    //--------------------------------------------------------------------------
    // UI制御
    //--------------------------------------------------------------------------
    public void Show()
    {
        // Back acts as the later answer.
        Singleton<GameSystem>.Instance.PushBackKeyCallback(() =>
        {
            OnClickAfterButton();
        });
        SetTexts();
        m_Dialog.Show();
        // 表示回数をプラス
        ++Singleton<GameSystem>.Instance.GetUserData().ShowReviewCount;
    }

    private string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    //--------------------------------------------------------------------------
    // ボタンイベント
    //--------------------------------------------------------------------------
    public void OnClickReviewButton()
    {
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
        Singleton<GameSystem>.Instance.PopBackKeyCallback();
        m_Dialog.Hide();
        // 今日の日付を記録
        var todayDateInfo = System.DateTime.Now;
        // Drops the time of day, so a press at 15:42 stores the ticks for 00:00 of that local
        // date.
        var today = new System.DateTime(todayDateInfo.Year, todayDateInfo.Month, todayDateInfo.Day);
        Singleton<GameSystem>.Instance.GetUserData().ReviewedTime = today.Ticks;
        // The date is saved before OpenURL hands control to the store page.
        Singleton<GameSystem>.Instance.SaveData();

        // ストアのレビュー画面に飛ばす
        Application.OpenURL(GameSystem.REVIEW_URL);

        // The count was already raised in Show, so a first showing from a zero count is tagged
        // "view_1".
        string site = string.Format("view_{0}", Singleton<GameSystem>.Instance.GetUserData().ShowReviewCount);
        Singleton<TapjoyManager>.Instance.Tracking("review",
                                                "review-total",
                                                site,
                                                "confirm",
                                                0);
    }
    public void OnClickMailButton()
    {
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);

        // 閲覧数加算
        string site = string.Format("view_{0}", Singleton<GameSystem>.Instance.GetUserData().ShowReviewCount);
        // Logged as "refuse", although the data change below is the same as for the later answer.
        Singleton<TapjoyManager>.Instance.Tracking(
                                                "review",
                                                "review-total",
                                                site,
                                                "refuse",
                                                0);

        Singleton<GameSystem>.Instance.PopBackKeyCallback();
        m_Dialog.Hide();
        // Sets the same flag as the later answer; no date is stored.
        Singleton<GameSystem>.Instance.GetUserData().IsLaterReview = true;
        Singleton<GameSystem>.Instance.SaveData();

        var mailTo = "support@game-support.example";
        // Subject and body pass through MyEscapeURL before being joined into the mailto query.
        var subject = MyEscapeURL("");
        var body = MyEscapeURL("");
        // メーラーを起動
        Application.OpenURL("mailto:" + mailTo + "?subject=" + subject + "&body=" + body);
    }
    public void OnClickAfterButton()
    {
        // This method is also the back-key callback, so pressing back pops the entry that invoked
        // it.
        Singleton<GameSystem>.Instance.PopBackKeyCallback();

        // Uses the close sound rather than the click sound used by the other answers.
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_2_CLICK_CLOSE, 0.5f);

        string site = string.Format("view_{0}", Singleton<GameSystem>.Instance.GetUserData().ShowReviewCount);
        Singleton<TapjoyManager>.Instance.Tracking(
                                                "review",
                                                "review-total",
                                                site,
                                                "later",
                                                0);
        m_Dialog.Hide();
        // The flag is saved at once, so it persists even if the game stops afterwards.
        Singleton<GameSystem>.Instance.GetUserData().IsLaterReview = true;
        Singleton<GameSystem>.Instance.SaveData();
    }
}
