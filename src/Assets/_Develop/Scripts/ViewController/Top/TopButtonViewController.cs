using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Title-screen button panel. Every handler except the video button shares one m_IsClickButton
/// guard, so each path must clear it, directly or in a close callback. Otherwise all buttons stay
/// dead.
/// </summary>
public class TopButtonViewController : MonoBehaviour
{
    [SerializeField]
    private Texture m_GameStartTextureOrange = null;
    [SerializeField]
    private Texture m_GameStartTextureGreen = null;
    [SerializeField]
    private GameObject m_TitleLogo = null;
    [SerializeField]
    private RectTransform m_ObokButton = null;
    [SerializeField]
    private RectTransform m_SnsButton = null;
    [SerializeField]
    private RectTransform m_AchievementButton = null;
    [SerializeField]
    private RectTransform m_RankingButton = null;
    [SerializeField]
    private RectTransform m_GameCenterButton = null;
    [SerializeField]
    private RectTransform m_RecordButton = null;
    [SerializeField]
    private RectTransform m_OptionButton = null;
    [SerializeField]
    private RectTransform m_HelpButton = null;
    [SerializeField]
    private RectTransform m_EveryPlayButton = null;
    [SerializeField]
    private RawImage m_GameStartButton = null;
    [SerializeField]
    private RawImage m_LoadGameStartButton = null;
    [SerializeField]
    private Text m_TextGameStart = null;
    [SerializeField]
    private Text m_TextGameStartJewelCount = null;
    [SerializeField]
    private Text m_TextLoadStart = null;
    [SerializeField]
    private Text m_TextLoadStartJewelCount = null;

    private POPUPTYPE m_PopupType;
    /// <summary>
    /// Set when a button is accepted and cleared when its screen or dialog finishes. While it is
    /// true, every other top-screen button is ignored.
    /// </summary>
    private bool m_IsClickButton;

    private Action<int> m_CallbackStartStage;
    private Action m_CallbackLoadStartStage;

    /// <summary>
    /// Byte channel values divided by 255 to get Unity's 0–1 floats. For example, 169/255 ≈ 0.663
    /// red.
    /// </summary>
    private readonly Color OUTLINE_ORANGE = new Color(169.0f / 255.0f, 23.0f / 255.0f, 6.0f / 255.0f);
    private readonly Color OUTLINE_GREEN = new Color(0.0f, 100.0f / 255.0f, 0.0f);

    public enum POPUPTYPE
    {
        NONE,
        WEBVIEW,
        SNS,
        LEADERBOARD,
        ACHIEVEMENT,
        RECORD,
        OPTION,
    }

    /// <summary>
    /// Both callbacks are stored as given. The tutorial and help paths call m_CallbackStartStage
    /// without a null check, so it must be non-null before those buttons are used.
    /// </summary>
    public void Init(
        Action<int> callbackStartStage,
        Action callbackLoadStartStage)
    {
        this.m_IsClickButton = false;
        this.m_CallbackStartStage = callbackStartStage;
        this.m_CallbackLoadStartStage = callbackLoadStartStage;

        // The cost for stage 1 is shown on both labels, because both the new and the loaded start
        // charge that same amount.
        var gameStartCost = Singleton<GameSystem>.Instance.CalcGameStartByStageId(1);
        this.m_TextGameStartJewelCount.text = gameStartCost.ToString();
        this.m_TextLoadStartJewelCount.text = gameStartCost.ToString();

        this.SetActiveAllButtons();

        // The load button appears only when a saved game record exists.
        bool isDisplayLoad = (Singleton<GameSystem>.Instance.GetGameRecordData() != null);
        this.m_LoadGameStartButton.gameObject.SetActive(isDisplayLoad);
        // With a save present, the load button takes orange and the new-start button turns green.
        // The logo moves up to y=245 to make room for the second button, instead of y=130.
        if (isDisplayLoad)
        {
            this.m_LoadGameStartButton.texture = this.m_GameStartTextureOrange;
            this.m_GameStartButton.texture = this.m_GameStartTextureGreen;

            var outlineTextGameStart = this.m_TextGameStart.GetComponent<Outline>();
            outlineTextGameStart.effectColor = OUTLINE_GREEN;
            var outlineTextGameStartJewelCount = this.m_TextGameStartJewelCount.GetComponent<Outline>();
            outlineTextGameStartJewelCount.effectColor = OUTLINE_GREEN;
            var outlineTextLoadStart = this.m_TextLoadStart.GetComponent<Outline>();
            outlineTextLoadStart.effectColor = OUTLINE_ORANGE;
            var outlineTextLoadStartJewelCount = this.m_TextLoadStartJewelCount.GetComponent<Outline>();
            outlineTextLoadStartJewelCount.effectColor = OUTLINE_ORANGE;

            this.m_TitleLogo.transform.localPosition = new Vector3(0.0f, 245.0f, 0.0f);
        }
        else
        {
            this.m_GameStartButton.texture = this.m_GameStartTextureOrange;
            var outlineTextGameStart = this.m_TextGameStart.GetComponent<Outline>();
            outlineTextGameStart.effectColor = OUTLINE_ORANGE;
            var outlineTextGameStartJewelCount = this.m_TextGameStartJewelCount.GetComponent<Outline>();
            outlineTextGameStartJewelCount.effectColor = OUTLINE_ORANGE;
            this.m_TitleLogo.transform.localPosition = new Vector3(0.0f, 130.0f, 0.0f);
        }
    }

    private bool IsActiveButton()
    {
        var record = Singleton<GameSystem>.Instance.GetUserRecordData();
        // Secondary buttons stay hidden until the player has finished at least one play. On a
        // first launch only the start buttons are shown.
        return (record.TotalPlayCount >= 1);
    }

    private void SetActiveAllButtons()
    {
        bool isActive = this.IsActiveButton();
        this.m_ObokButton.gameObject.SetActive(isActive);
        this.m_SnsButton.gameObject.SetActive(isActive);
        this.m_AchievementButton.gameObject.SetActive(isActive);
        this.m_RankingButton.gameObject.SetActive(isActive);
        // The leaderboard button is hidden in both cases, whatever the play count.
        this.m_GameCenterButton.gameObject.SetActive(false);
        this.m_RecordButton.gameObject.SetActive(isActive);
        this.m_OptionButton.gameObject.SetActive(isActive);
        this.m_HelpButton.gameObject.SetActive(isActive);
        this.m_EveryPlayButton.gameObject.SetActive(isActive);

        if (!isActive)
        {
            return;
        }
        else
        {
            this.m_EveryPlayButton.gameObject.SetActive(true);
        }
    }

    public void OnClickGameStart()
    {
        // Input is ignored while the bonus box animation runs, so a click cannot start something
        // mid-animation.
        if (Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.IsPlayAnimation())
        {
            return;
        }

        if (this.m_IsClickButton)
        {
            return;
        }
        this.m_IsClickButton = true;

        int cost = Singleton<GameSystem>.Instance.CalcGameStartByStageId(1);
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);

        // In the tutorial, no jewel check is made. The cost is charged only once the dialog is
        // confirmed, after the stage is started with IsHelpTutorial false.
        if (Singleton<GameSystem>.Instance.IsTutorial)
        {
            Singleton<GameSystem>.Instance.ResetUseJewelBeforeGameStart();
            Singleton<DialogManager>.Instance.MessageDialogViewController
                .ShowOneButtonDialog(
                    MasterData.TextResources.GetByKey("TUTORIAL_DIALOG_TITLE"),
                    () =>
                    {
                        this.m_CallbackStartStage(9001);
                        Singleton<TutorialManager>.Instance.IsHelpTutorial = false;
                        Singleton<TapjoyManager>.Instance.Tracking("tutorial", "tutorial", "ok");
                        
                        this.m_IsClickButton = false;
                        Singleton<GameSystem>.Instance.UseJewel(cost);
                        Singleton<GameSystem>.Instance.AddUseJewelBeforeGameStart(cost);
                    });
            
            return;
        }
        else if (Singleton<GameSystem>.Instance.IsEnoughJewel(cost))
        {
            // The tally is reset before charging, so afterwards it holds exactly this start's
            // cost.
            Singleton<GameSystem>.Instance.ResetUseJewelBeforeGameStart();
            Singleton<TapjoyManager>.Instance.Tracking("title", "title-total", "game_start", null, "gamestart", cost, null, 0, null, 0);
            Singleton<GameSystem>.Instance.UseJewel(cost);
            Singleton<GameSystem>.Instance.AddUseJewelBeforeGameStart(cost);
            this.m_IsClickButton = false;

            if (this.m_CallbackStartStage != null)
            {
                this.m_CallbackStartStage(1);
            }
            return;
        }

        // The guard is cleared before the dialog so the player can retry after earning jewels from
        // the ad.
        this.m_IsClickButton = false;
        var text = MasterData.TextResources.GetByKey("NOT_ENOUGH_JEWEL");
        Singleton<DialogManager>.Instance.MessageDialogViewController.ShowOneButtonDialogForAd(text, ShowAD);
    }

    public void OnClickLoadGameStart()
    {
        if (Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.IsPlayAnimation())
        {
            return;
        }

        if (this.m_IsClickButton)
        {
            return;
        }
        this.m_IsClickButton = true;

        int cost = Singleton<GameSystem>.Instance.CalcGameStartByStageId(1);
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);

        if (Singleton<GameSystem>.Instance.IsEnoughJewel(cost))
        {
            // A loaded start resets the tally and charges the cost, but does not add the cost back
            // to the tally.
            Singleton<GameSystem>.Instance.ResetUseJewelBeforeGameStart();
            Singleton<TapjoyManager>.Instance.Tracking("title", "title-total", "game_start", null, "gamestart", cost, null, 0, null, 0);
            Singleton<GameSystem>.Instance.UseJewel(cost);
            this.m_IsClickButton = false;

            if (this.m_CallbackLoadStartStage != null)
            {
                this.m_CallbackLoadStartStage();
            }
            return;
        }

        this.m_IsClickButton = false;
        var text = MasterData.TextResources.GetByKey("NOT_ENOUGH_JEWEL");
        Singleton<DialogManager>.Instance.MessageDialogViewController.ShowOneButtonDialogForAd(text, ShowAD);
    }

    public void OnClickStageSelect()
    {
    }

    public void OnClickOption()
    {
        if (Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.IsPlayAnimation())
        {
            return;
        }

        if (this.m_IsClickButton)
        {
            return;
        }
        this.m_IsClickButton = true;
        Singleton<TapjoyManager>.Instance.Tracking("title", "title-total", "option");
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);

        // m_PopupType must be set before ShowInterstitial, which branches on it.
        this.m_PopupType = POPUPTYPE.OPTION;
        this.ShowInterstitial();
    }

    public void OnClickPlayerRecord()
    {
        if (Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.IsPlayAnimation())
        {
            return;
        }

        if (this.m_IsClickButton)
        {
            return;
        }
        this.m_IsClickButton = true;

        this.m_PopupType = POPUPTYPE.RECORD;
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
        this.ShowInterstitial();
        Singleton<TapjoyManager>.Instance.Tracking("title", "title-total", "play_history");
    }

    public void OnClickLeaderBoard()
    {
        if (Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.IsPlayAnimation())
        {
            return;
        }

        if (this.m_IsClickButton)
        {
            return;
        }
        this.m_IsClickButton = true;
        this.m_PopupType = POPUPTYPE.LEADERBOARD;
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
        this.ShowInterstitial();
        Singleton<TapjoyManager>.Instance.Tracking("title", "title-total", "platform_online_service", "ranking");
    }

    public void OnClickAchievement()
    {
        if (Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.IsPlayAnimation())
        {
            return;
        }

        if (this.m_IsClickButton)
        {
            return;
        }
        this.m_IsClickButton = true;
        this.m_PopupType = POPUPTYPE.ACHIEVEMENT;
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
        this.ShowInterstitial();
        Singleton<TapjoyManager>.Instance.Tracking("title", "title-total", "platform_online_service", "achievement");
    }

    public void OnClickIntent()
    {
        if (Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.IsPlayAnimation())
        {
            return;
        }

        if (this.m_IsClickButton)
        {
            return;
        }
        this.m_IsClickButton = true;
        this.m_PopupType = POPUPTYPE.SNS;
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
        Singleton<TapjoyManager>.Instance.Tracking("title", "title-total", "share");

        var message = MasterData.TextResources.GetByKey("TOP_SHARE_MESSAGE");
        // The public URL is appended to the text and also passed as a separate argument.
        message += " #trapdagang";
        message += string.Format("\n{0}", Singleton<GameSystem>.Instance.GetIntentPublicUrlForTop());
        Singleton<ShareManager>.Instance.Share(
            message,
            string.Empty,
            Singleton<GameSystem>.Instance.GetIntentPublicUrlForTop(),
            string.Empty);

        // When the share sheet closes, ShowInterstitial runs with SNS, which hits the default
        // case. Only the guard reset and tracking take effect.
        Singleton<ShareManager>.Instance.CallSetCloseCallback(() =>
        {
            this.m_IsClickButton = false;
            this.ShowInterstitial();
            Singleton<TapjoyManager>.Instance.Tracking("share", "share-total", "intent", "title");
        });
    }

    public void OnClickObokWebview()
    {
        if (Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.IsPlayAnimation())
        {
            return;
        }
    
        if (this.m_IsClickButton)
        {
            return;
        }
        this.m_IsClickButton = true;
        Singleton<TapjoyManager>.Instance.Tracking("title", "title-total", "obok");
        this.m_PopupType = POPUPTYPE.WEBVIEW;
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
        Singleton<WebViewManager>.Instance.ShowObok(
            Singleton<GameSystem>.Instance.GetJalvanixUrl(),
            ()=>
            {
                // WEBVIEW also hits the default case in ShowInterstitial, so only the guard reset
                // matters here.
                this.ShowInterstitial();
                this.m_IsClickButton = false;
            });
    }

    public void OnClickHelpButton()
    {
        // Unlike most handlers, this one does not wait for the bonus box animation.
        if (this.m_IsClickButton)
        {
            return;
        }
        this.m_IsClickButton = true;
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
        Singleton<TapjoyManager>.Instance.Tracking("title", "title-total", "help");

        // The first callback starts the tutorial as a help replay (IsHelpTutorial true). The
        // second only closes. Both must clear the guard.
        Singleton<DialogManager>.Instance.HelpDialogViewController.ShowIncludeTutorial(
            () => {
                this.m_CallbackStartStage(9001);
                Singleton<TutorialManager>.Instance.IsHelpTutorial = true;
                this.m_IsClickButton = false;
            },
            () => {
                this.m_IsClickButton = false;
            });
    }

    public void OnClickShowEveryPlay()
    {
        // The guard is checked but never set here, so this button can be pressed repeatedly and
        // does not block other buttons.
        if (this.m_IsClickButton)
        {
            return;
        }
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
        Singleton<TapjoyManager>.Instance.Tracking("title", "title-total", "video");
        Singleton<EveryplayManager>.Instance.Show();
    }

    /// <summary>
    /// Leaderboard and achievement views give no close callback, so the guard is cleared at once.
    /// Record and option clear it when their view closes. Other types do nothing, and their callers
    /// clear the guard themselves.
    /// </summary>
    private void ShowInterstitial()
    {
        switch (this.m_PopupType)
        {
            case POPUPTYPE.LEADERBOARD:
                Singleton<GameCenterManager>.Instance.ShowLeaderBoard();
                this.m_IsClickButton = false;
                break;
            case POPUPTYPE.ACHIEVEMENT:
                Singleton<GameCenterManager>.Instance.ShowAchievement();
                this.m_IsClickButton = false;
                break;
            case POPUPTYPE.RECORD:
                Singleton<ViewControllerManager>.Instance.TopPlayerRecordViewController.Show(
                    ()=>
                    {
                        this.m_IsClickButton = false;
                    });
                break;
            case POPUPTYPE.OPTION:
                Singleton<ViewControllerManager>.Instance.TopOptionViewController.Show(
                    this.m_CallbackStartStage,
                    ()=>
                    {
                        this.m_IsClickButton = false;
                    });
                break;
            default:
                break;
        }
    }

    private void ShowAD()
    {
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);

        // With no network, the ad plugin is never asked. The failure dialog is shown directly.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            this.FailedShowAd();
        }
        else
        {
            // This object is registered as the reward source before playback is requested.
            AdfurikunMovieRewardUtility.instance.setMovieRewardSrcObject(this.gameObject);
            AdfurikunMovieRewardUtility.instance.playMovieReward();
        }
    }

    private void SuccessShowAd()
    {
        // Forces landscape-left and resumes the BGM that was stopped when playback began. The
        // reward amount comes from GameDefines, and the jewel display is refreshed to show it.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Singleton<GameSystem>.Instance.AddGetFreeJewel(MasterData.GameDefines.GetByKey("KEY_SHOW_AD_GET_JEWEL"));
        Singleton<ViewControllerManager>.Instance.TopJewelVeiwController.UpdateJewel();
        Singleton<SoundManager>.Instance.PlayBGM();

        Singleton<TapjoyManager>.Instance.Tracking("bonus", "bonus-zero_jewel_ad", "game_start", string.Empty, 1);
    }

    private void FailedShowAd()
    {
        // Failures are tracked only when the network is reachable, so offline attempts are not
        // counted. The error dialog appears either way.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Singleton<TapjoyManager>.Instance.Tracking("ad_video", "ad_video", "top_game_start", "failure", 0);
        }
        Singleton<DialogManager>.Instance.MessageDialogViewController.ShowNetworkError(null);
    }

    // リワードムービー再生時のコールバック
    private void MovieRewardCallback(System.Collections.ArrayList arr)
    {
        // 情報のリスト内容は
        // ①AdfurikunMovieRewardUtility.ADF_MovieStatus
        // ②アプリID
        // ③広告ネットワーク名

        AdfurikunMovieRewardUtility.ADF_MovieStatus status = (AdfurikunMovieRewardUtility.ADF_MovieStatus)arr[0];
        // Index 1 is the app ID and index 2 is the ad network name, used only in logs.
        string appID = arr[1] as string;
        string nwm = arr[2] as string;

        switch (status)
        {
            // Only NOT_PREPARED shows the failure dialog. DID_FAIL is only logged.
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.NOT_PREPARED:
                {
                    // 準備未完了
                    this.FailedShowAd();
                    Debug.Log("" + appID + ":準備が未完了");
                }
                break;

            case AdfurikunMovieRewardUtility.ADF_MovieStatus.PREPARED:
                {
                    // 準備完了
                    Debug.Log("" + appID + ":準備完了(" + nwm + ")");
                }
                break;

            case AdfurikunMovieRewardUtility.ADF_MovieStatus.PLAYING:
                {
                    // 再生開始
                    Singleton<SoundManager>.Instance.StopBGM();
                    Debug.Log("" + appID + ":再生開始");
                }
                break;

            // Finishing playback grants nothing. The jewel reward is given only on ALL_CLOSE.
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.ALL_PLAY_DONE:
                {
                    // 再生完了
                    Debug.Log("" + appID + ":再生完了");
                }
                break;

            case AdfurikunMovieRewardUtility.ADF_MovieStatus.DID_FAIL:
                {
                    // 再生失敗
                    Debug.Log("" + appID + ":再生失敗");
                }
                break;

            case AdfurikunMovieRewardUtility.ADF_MovieStatus.ALL_CLOSE:
                {
                    // 閉じられた。ジュエルを加算する
                    this.SuccessShowAd();
                    Debug.Log("" + appID + ":閉じる");
                }
                break;
        }
    }
}
