/*
 * Offers a login bonus that is unlocked by watching a rewarded video, using one button in two
 * phases. Before the video, the button starts it, or shows a network error when offline. When the
 * video's Close status arrives, SuccessShowAd grants jewels from the game defines, saves, relabels
 * the button as OK and hides the close button. A second press, or closing the dialog, hides it and
 * tells the callback whether the video was watched. Show pushes a back-key handler that Hide pops.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;

public class LoginBonusBoxDialogViewController : MonoBehaviour
{
    [SerializeField]
    private DialogComponent m_Dialog = null;

    [SerializeField]
    private GameObject m_CloseButton = null;

    [SerializeField]
    private Text m_TitleText = null;

    [SerializeField]
    private Text m_MessageText = null;

    [SerializeField]
    private Text m_ButtonText = null;


	//
	//　ボーナス情報
	//	ボーナス倍率は 2　固定
	//	ボーナスコイン量は GameDefines から取得する
	//

    [SerializeField]
    private GameObject m_VideoImageObject = null;

	//　広告ボタンを表示しているか？
	private bool m_IsShowAd = false;

    /// <summary>
    /// Receives true once the video reward has been granted, and false when the dialog is closed
    /// before that.
    /// </summary>
    private Action<bool> m_CallbackOkButton = null;

    //--------------------------------------------------------------------------
    // UI制御
    //--------------------------------------------------------------------------
    public void Show(Action<bool> callback)
    {
        Singleton<GameSystem>.Instance.PushBackKeyCallback(() =>
        {
            OnClickCloseButton();
        });

        // The close button is re-enabled here because SuccessShowAd hides it.
        m_CloseButton.gameObject.SetActive(true);

        m_CallbackOkButton = callback;

        // 広告ボタンを表示していない状態にする
		m_IsShowAd = false;

        m_TitleText.text = MasterData.TextResources.GetByKey("LOGIN_BONUS_GET_DIALOG_TITLE");
        m_TitleText.font = Singleton<ResourceManager>.Instance.GetFont();

        m_MessageText.text = MasterData.TextResources.GetByKey("LOGIN_BONUS_GET_DIALOG_MESSAGE");
        m_MessageText.font = Singleton<ResourceManager>.Instance.GetFont();

        // The button text takes the multiplier as its format argument and is drawn with the
        // English font.
        m_ButtonText.text = string.Format(MasterData.TextResources.GetByKey("LOGIN_BONUS_MULTY_BUTTON"), 2);
        m_ButtonText.font = Singleton<ResourceManager>.Instance.GetEnglishFont();

        m_VideoImageObject.SetActive(true);

        m_Dialog.Show();
    }

    public void Hide()
    {
        Singleton<GameSystem>.Instance.PopBackKeyCallback();
        m_Dialog.Hide();
    }
    public bool IsShow()
    {
        return gameObject.activeSelf;
    }

    //--------------------------------------------------------------------------
    // ボタンイベント
    //--------------------------------------------------------------------------
	public void OnClickOkButton()
    {
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);

        // 接続不可能
        if (!m_IsShowAd && Application.internetReachability == NetworkReachability.NotReachable)
        {
            // The offline check applies only before the video; after the reward the button just
            // confirms.
            FailedShowAd();
            return;
        }
		if (!m_IsShowAd)
		{
	        AdfurikunMovieRewardUtility.instance.setMovieRewardSrcObject(this.gameObject);
	        AdfurikunMovieRewardUtility.instance.playMovieReward();
		}
		else
		{
	        // Second phase: the reward has already been granted, so this only closes the dialog
	        // and reports true.
	        Hide();
	        if (m_CallbackOkButton == null) return;
	        m_CallbackOkButton(true);
		}
    }

    public void OnClickCloseButton()
    {
        // Reached from both the close button and the back key. After success the close button is
        // hidden, but the back key still lands here and reports true.
        Hide();
        if (m_CallbackOkButton == null) return;
        m_CallbackOkButton(m_IsShowAd);
    }

    private void SuccessShowAd()
    {
		//　動画広告を表示した事にする
        m_IsShowAd = true;

        m_ButtonText.text = MasterData.TextResources.GetByKey("COMMON_BUTTON_OK");
        m_ButtonText.font = Singleton<ResourceManager>.Instance.GetEnglishFont();

        m_CloseButton.gameObject.SetActive(false);

        // Jewels are added each time a Close status arrives; SaveData at the end persists the new
        // balance.
        Singleton<GameSystem>.Instance.AddJewel(MasterData.GameDefines.GetByKey("KEY_LOGIN_BONUS_GET_JEWEL"));

        // 横画面に固定
        Screen.orientation = ScreenOrientation.LandscapeLeft;

        Singleton<SoundManager>.Instance.PlayBGM();

        Singleton<TapjoyManager>.Instance.Tracking(
            "bonus",
            "bonus-login_ad",
            1);
        // データを保存
        Singleton<GameSystem>.Instance.SaveData();
    }

    private void FailedShowAd()
    {
        // Failure tracking is skipped when offline; the network error dialog is shown either way.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Singleton<TapjoyManager>.Instance.Tracking(
                                                "ad_video",
                                                "ad_video",
                                                "top_login_bonus",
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
		// The status array is read by position as status code, placement id and message.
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
            // The BGM stopped here is restarted by SuccessShowAd.
            Singleton<SoundManager>.Instance.StopBGM();
			Debug.Log(placementId + ":再生開始");
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_MovieStatusFinish:
			Debug.Log(placementId + ":再生完了");
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_MovieStatusFailure:
			// A playback failure is only logged; the reward depends on the Close status alone.
			Debug.Log(placementId + ":再生失敗");
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_MovieStatusClose:
            SuccessShowAd();
			Debug.Log(placementId + ":閉じる");
			break;
		}
	}
}
