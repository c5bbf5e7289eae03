/*
 * Shows one gimic's name, description, icon and price, and lets the player either pay jewels for
 * it or, when the balance is short, watch a rewarded video instead. Show stores the gimic id,
 * price and two callbacks in fields that the button handlers read later. The buy path spends
 * jewels, hides the dialog, then runs the buy callback. The ad path starts a video and waits for
 * MovieRewardCallback, where a Close status leads to SuccessShowAd and a preparation failure leads
 * to FailedShowAd. Hide pops one back-key callback, so whoever opens the dialog must push one
 * before calling Show.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;


public class ItemBuyDescriptionDialogViewController : MonoBehaviour
{
    [SerializeField]
    private DialogComponent m_Dialog = null;

    [SerializeField]
    private GameObject m_BuyButtonObject = null;

    [SerializeField]
    private GameObject m_ShowAdButtonObject = null;

    [SerializeField]
    private GameObject m_CloseButtonObject = null;

    [SerializeField]
    private GameObject m_OwnJewelObject = null;

    [SerializeField]
    private GameObject m_MessageObject = null;

    [SerializeField]
    private Image m_ItemImage = null;

    [SerializeField]
    private Text m_ItemName = null;

    [SerializeField]
    private Text m_ItemDescription = null;

    [SerializeField]
    private Text m_OwnJewelCount = null;

    [SerializeField]
    private Text m_ItemCost = null;

    [SerializeField]
    private Text m_ShowAdButtonText = null;

    /// <summary>
    /// Kept from Show so the ad reward path can look up the gimic name for tracking after the video
    /// closes.
    /// </summary>
    private int m_GimicId = 0;
    /// <summary>
    /// The price is checked against the balance again at click time rather than relying on which
    /// button Show enabled.
    /// </summary>
    private int m_Price = 0;
    /// <summary>
    /// Both callbacks run only after Hide, so the back-key stack is already popped when the
    /// caller's code executes; either callback may be null.
    /// </summary>
    private Action m_CallbackBuyButton = null;
    private Action m_CallbackShowAdButton = null;

    //--------------------------------------------------------------------------
    // UI制御
    //--------------------------------------------------------------------------
    public void Show(int gimicId, int price, Action callbackBuyButton, Action callbackShowAdButton)
    {
        m_GimicId = gimicId;
        m_Price = price;
        m_CallbackBuyButton = callbackBuyButton;
        m_CallbackShowAdButton = callbackShowAdButton;

        // ギミックテキストをセット
        var nameKey = string.Format("GIMIC_NAME_ID_{0}", gimicId);
        // Text keys are built from the id, e.g. id 5 gives GIMIC_NAME_ID_5 and
        // GIMIC_DESCRIPTION_ID_5.
        var nameText = MasterData.TextResources.GetByKey(nameKey);

        var descriptionKey = string.Format("GIMIC_DESCRIPTION_ID_{0}", gimicId);
        var descriptionText = MasterData.TextResources.GetByKey(descriptionKey);

        m_ItemName.text = nameText;
        m_ItemName.font = Singleton<ResourceManager>.Instance.GetFont();
        m_ItemDescription.text = descriptionText;
        m_ItemDescription.font = Singleton<ResourceManager>.Instance.GetFont();
        // The balance is shown once here and is not refreshed while the dialog stays open.
        m_OwnJewelCount.text = Singleton<GameSystem>.Instance.GetJewel().ToString();
        m_ItemCost.text = price.ToString();

        // アイコン画像をセット
        m_ItemImage.sprite = Singleton<ResourceManager>.Instance.GetGimicIconSprite(gimicId);

        // 表示開始
        m_Dialog.Show();


        // Exactly one of the buy and ad buttons ends up active, chosen by whether the current
        // balance covers the price.
        var isEnoughJewel = Singleton<GameSystem>.Instance.IsEnoughJewel(m_Price);

        // 宝石が十分であれば購入ボタン
        m_BuyButtonObject.SetActive(isEnoughJewel);

        // 宝石が足りなければ広告ボタン
        m_ShowAdButtonObject.SetActive(!isEnoughJewel);

        // 広告テキストセット
        m_ShowAdButtonText.text = MasterData.TextResources.GetByKey("GAME_SHOW_AD_DIALOG_BUTTON");
        m_ShowAdButtonText.font = Singleton<ResourceManager>.Instance.GetFont();
    }

    /// <summary>
    /// Pops one back-key callback, matching the push that the item slot makes before it calls Show,
    /// so each Show should be paired with exactly one Hide.
    /// </summary>
    public void Hide()
    {
        // パーツを非表示
        m_Dialog.Hide();

        // コールバック削除
        Singleton<GameSystem>.Instance.PopBackKeyCallback();
    }

    //--------------------------------------------------------------------------
    // ボタンイベント
    //--------------------------------------------------------------------------
    public void OnClickBuyButton()
    {
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);

        // 宝石が足りている
        if (Singleton<GameSystem>.Instance.IsEnoughJewel(m_Price))
        {
            // Spends the price and also adds it to the before-game-start tally, which
            // ItemBuyObject lowers on cancel and ItemBuyDialogViewController refunds on quit.
            Singleton<GameSystem>.Instance.UseJewel(m_Price);
            Singleton<GameSystem>.Instance.AddUseJewelBeforeGameStart(m_Price);

            Hide();
            if (m_CallbackBuyButton != null)
            {
                m_CallbackBuyButton();
            }
        }
        // 宝石が足りていない
        else
        {
            // Covers a balance that no longer covers the price at click time; the one-button
            // message has no callback and the dialog stays open.
            Singleton<DialogManager>.Instance.MessageDialogViewController
                            .ShowOneButtonDialog("コインが足りません", null);
        }
    }
    public void OnClickCancelButton()
    {
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_2_CLICK_CLOSE, 0.5f);

        Hide();
    }
    public void OnClickShowAdButton()
    {
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);

        // 接続不可能
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // The offline case is handled before any video request; FailedShowAd then skips
            // failure tracking and only shows the network error.
            FailedShowAd();
            return;
        }

        // Registers this object as the receiver of video status updates, which arrive in
        // MovieRewardCallback.
        AdfurikunMovieRewardUtility.instance.setMovieRewardSrcObject(this.gameObject);
        AdfurikunMovieRewardUtility.instance.playMovieReward();
    }

    /// <summary>
    /// Runs on the Close status, so the reward is granted when the video is dismissed rather than
    /// on the Finish status. It forces landscape orientation and restarts the BGM that the Start
    /// status stopped.
    /// </summary>
    private void SuccessShowAd()
    {
        // 横画面に固定
        Screen.orientation = ScreenOrientation.LandscapeLeft;

        Singleton<SoundManager>.Instance.PlayBGM();
        // ゼロジュエルボーナス
        string keyGimicName = MasterData.Gimics.Get(m_GimicId).name;
        Singleton<TapjoyManager>.Instance.Tracking(
            "bonus",
            "bonus-zero_jewel_ad",
            "item_set",
            keyGimicName,
            0);
        Hide();
        if (m_CallbackShowAdButton != null)
        {
            m_CallbackShowAdButton();
        }
    }
    /// <summary>
    /// Failure is tracked only while the network is reachable, so offline cases are not counted;
    /// the network error dialog is shown either way.
    /// </summary>
    private void FailedShowAd()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Singleton<TapjoyManager>.Instance.Tracking(
                                                "ad_video",
                                                "ad_video",
                                                "game_item_buy",
                                                "failure",
                                                0);
        }
        Singleton<DialogManager>.Instance.MessageDialogViewController.ShowNetworkError();
    }

    //--------------------------------------------------------------------------
    // AdFuriKunコールバック
    //--------------------------------------------------------------------------
	private void MovieRewardCallback(ArrayList arr)
	{
		// The status array is read by position as status code, placement id and message;
		// placementId and msg are used only in log lines.
		int		d			= (int)arr[0];
		string	placementId	= arr[1] as string;
		string	msg			= arr[2] as string;

		switch((AdfurikunMovieRewardUtility.ADF_MovieStatus)d)
		{
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_MovieStatusPrepareFailure:
            FailedShowAd();
            Debug.Log(placementId + ":準備が未完了");
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_MovieStatusPrepareSuccess:
			Debug.Log(placementId + ":準備完了("+msg+")");
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_MovieStatusStart:
            // The BGM stopped here is restarted by PlayBGM in SuccessShowAd.
            Singleton<SoundManager>.Instance.StopBGM();
			Debug.Log(placementId + ":再生開始");
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_MovieStatusFinish:
			Debug.Log(placementId + ":再生完了");
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_MovieStatusFailure:
			// A playback failure is only logged: no callback runs and the dialog stays open.
			Debug.Log(placementId + ":再生失敗");
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_MovieStatusClose:
            SuccessShowAd();
			Debug.Log(placementId + ":閉じる");
			break;
		}
	}
}
