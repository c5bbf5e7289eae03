/*
 * Runs the continue prompt shown when a game ends: the player can spend jewels to continue, watch
 * a rewarded video when jewels are short, or quit to the result view. Show stores the continue and
 * quit callbacks, routes the back key to the No button, fills in jewel counts, score and message,
 * and shows the ad button only when jewels are short. The Yes path spends jewels, saves and calls
 * the continue callback. The ad path starts playback, and MovieRewardCallback continues through
 * ActionContinue once the video reports CLOSE. The Yes, No and ad-success paths each pop the
 * back-key callback that Show pushed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

/// <summary>
/// リザルトダイアログ表示管理クラス.
/// </summary>
public class ContinueDialogViewController : MonoBehaviour
{
    /// <summary>
    /// ハイスコア更新時のSprite
    /// </summary>
    [SerializeField]
    private Sprite[] m_NewRecordSprites;
    /// <summary>
    /// ダイアログ
    /// </summary>
    [SerializeField]
    private DialogComponent m_DialogComponent;
    /// <summary>
    /// CMボタン
    /// </summary>
    [SerializeField]
    private GameObject m_AdButton;
    /// <summary>
    /// OKボタン
    /// </summary>
    [SerializeField]
    private GameObject m_ContinueYesButton;
    /// <summary>
    /// NGボタン
    /// </summary>
    [SerializeField]
    private GameObject m_ContinueNoButton;
    /// <summary>
    /// 新記録テキスト
    /// </summary>
    [SerializeField]
    private Image m_NewRecord;
    /// <summary>
    /// 所持ジュエル数テキスト
    /// </summary>
    [SerializeField]
    private Text m_TextOwnJewelCount;
    /// <summary>
    /// コンティニュージュエル数テキスト
    /// </summary>
    [SerializeField]
    private Text m_TextContinueJewelCount;
    /// <summary>
    /// メッセージテキスト
    /// </summary>
    [SerializeField]
    private Text m_Message;
    /// <summary>
    /// スコアテキスト
    /// </summary>	
    [SerializeField]
    private Text m_Score;
    /// <summary>
    /// フリーボタンテキスト
    /// </summary>
    [SerializeField]
    private Text m_FreeButtonText;
    /// <summary>
    /// Set by Show from the record data; while true, Update flips the badge between the first two
    /// sprites, so m_NewRecordSprites needs at least two entries.
    /// </summary>
    private bool m_IsNewRecord;
    /// <summary>
    /// アニメーションフレーム
    /// </summary>
    private float m_AnimationFrame;
    /// <summary>
    /// アニメーション番号
    /// </summary>
    private int m_AnimationIndex;
    /// <summary>
    /// Invoked after a jewel or ad continue; it may be null, and both callers check for that before
    /// calling it.
    /// </summary>
    private Action m_CallbackContinue;
    /// <summary>
    /// Never called here; OnClickNoButton hands it to the result view.
    /// </summary>
    private Action m_CallbackQuit;
    /// <summary>
    /// 表示フラグ.
    /// </summary>
    /// <returns>The show.</returns>
    public bool IsShow()
    {
        // Uses activeSelf, so this still reports true when an inactive parent hides the object.
        return gameObject.activeSelf;
    }

    void Update()
    {
        if (m_IsNewRecord)
        {
            // The frame grows by the game's animation rate, the index is its integer part mod 2,
            // and it wraps at 2. With a rate of 0.25, frames 0.25–0.75 give sprite 0, 1.0–1.75
            // give sprite 1, and 2.0 gives sprite 0 and then resets.
            m_AnimationFrame += Singleton<GameSystem>.Instance.GetAnimationFrameRate();
            m_AnimationIndex = (int)m_AnimationFrame % 2;
            if (m_AnimationFrame >= 2.0f)
            {
                m_AnimationFrame = 0.0f;
            }

            m_NewRecord.sprite = m_NewRecordSprites[m_AnimationIndex];
            // Resizes the Image to whichever sprite was just assigned.
            m_NewRecord.SetNativeSize();
        }       
    }

    /// <summary>
    /// Resets the animation state so the badge starts on its first sprite each time the dialog
    /// opens.
    /// </summary>
    public void Show(Action callbackYes, Action callbackNo)
    {
        m_CallbackContinue = callbackYes;
        m_CallbackQuit = callbackNo;
        m_IsNewRecord = Singleton<GameSystem>.Instance.GetGameRecordData().IsNewRecordScore();
        m_AnimationFrame = 0.0f;
        m_AnimationIndex = 0;
        m_NewRecord.gameObject.SetActive(m_IsNewRecord);

        // The back key acts as the No button; the Yes, No and ad-success paths pop this entry when
        // they leave the dialog.
        Singleton<GameSystem>.Instance.PushBackKeyCallback
        (
            () =>
            {
                OnClickNoButton();
            } 
        );

        int continueJewel = Singleton<GameSystem>.Instance.GetContinueJewel();
        m_TextOwnJewelCount.text = Singleton<GameSystem>.Instance.GetJewel().ToString();
        m_TextContinueJewelCount.text = continueJewel.ToString();
        m_DialogComponent.Show();
        // With enough jewels, the ad button is hidden and the plain message is used; otherwise the
        // message shows how many ad continues remain.
        bool isEnoughJewel = Singleton<GameSystem>.Instance.IsEnoughJewel(continueJewel);
        m_AdButton.SetActive(!isEnoughJewel);

        if (isEnoughJewel)
        {
            m_Message.text = MasterData.TextResources.GetByKey("CONTINUE_DIALOG_MESSAGE_WITHOUT_FREE");
        }
        else
        {
            int showLimit = MasterData.GameDefines.GetByKey("KEY_CONTINUE_SHOW_AD_LIMIT");
            int current = Singleton<GameSystem>.Instance.GetGameRecordData().GetContinueShowAdCount();
            string format = MasterData.TextResources.GetByKey("CONTINUE_DIALOG_MESSAGE_WITH_FREE");
            // Remaining ad continues are the limit minus the count used: a limit of 3 with 1 used
            // puts 2 into the message.
            m_Message.text = string.Format(format, showLimit - current);
        }
        m_FreeButtonText.text = MasterData.TextResources.GetByKey("CONTINUE_DIALOG_MESSAGE_FREE_BUTTON");

        m_Message.font = Singleton<ResourceManager>.Instance.GetFont();
        m_FreeButtonText.font = Singleton<ResourceManager>.Instance.GetFont();

        // Captures the score as it stands when Show runs.
        m_Score.text = Singleton<ViewControllerManager>.Instance.ScoreViewController.GetScore().ToString();
    }

    /// <summary>
    /// ダイアログ非表示.
    /// </summary>
    public void Hide()
    {
        m_DialogComponent.Hide();
    }



    /// <summary>
    /// 「コンティニューをする」ボタンクリックイベント
    /// </summary>
    public void OnClickYesButton()
    {
        // If the player can't afford the continue, only the click sound plays and the dialog stays
        // open.
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
        int continueJewel = Singleton<GameSystem>.Instance.GetContinueJewel();

        if (Singleton<GameSystem>.Instance.IsEnoughJewel(continueJewel))
        {
            Singleton<TapjoyManager>.Instance.Tracking(
                "continue", 
                "continue-jewel", 
                continueJewel);
        
            Singleton<TapjoyManager>.Instance.Tracking(
                "continue", 
                "continue-total", 
                "jewel", 
                null, 
                "jewel", 
                continueJewel, 
                "total", 
                continueJewel
            );
            
            Singleton<TapjoyManager>.Instance.Tracking(
                "use_jewel", 
                "use_jewel-total", 
                "continue", 
                null, 
                "continue", 
                continueJewel
            );
            
            // Jewels are spent and the continue count is saved before the continue callback runs.
            Singleton<GameSystem>.Instance.PopBackKeyCallback();
            Hide();
            Singleton<GameSystem>.Instance.UseJewel(continueJewel);
            Singleton<GameSystem>.Instance.GetGameRecordData().AddContinueTotalCount();
            Singleton<GameSystem>.Instance.SaveData();

            if (this.m_CallbackContinue == null)
            {
                return;
            }
            m_CallbackContinue();
        }
    }

    /// <summary>
    /// 「戻る」ボタンクリックイベント
    /// </summary>
    public void OnClickNoButton()
    {
        // Leaves the dialog for the result view, which receives the quit callback. The game system
        // is resumed and NPC actions are stopped before the close is tracked with zero jewels.
        Singleton<GameSystem>.Instance.PopBackKeyCallback();

        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_2_CLICK_CLOSE, 0.5f);

        Singleton<ViewControllerManager>.Instance.ResultViewController.Show(this.m_CallbackQuit);
        Singleton<GameSystem>.Instance.Resume();
        Singleton<ViewControllerManager>.Instance.NpcViewController.StopAllNpcAction();

        Singleton<TapjoyManager>.Instance.Tracking(
            "continue", 
            "continue-close", 
            1);
        
        Singleton<TapjoyManager>.Instance.Tracking(
            "continue", 
            "continue-total", 
            "close", 
            null, 
            "jewel", 
            0, 
            "total", 
            0
        );

        Hide();
    }

    /// <summary>
    /// ジュエルが不足してる時のタップイベント
    /// </summary>
    public void OnClickADShowButton()
    {
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
        // Offline, the error dialog is shown without tracking or starting the video.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            FailedShowAd();

            return;
        }
        Singleton<TapjoyManager>.Instance.Tracking(
            "continue", 
            "continue-ad", 
            1);
        
        Singleton<TapjoyManager>.Instance.Tracking(
            "continue", 
            "continue-total", 
            "Ad", 
            null, 
            "jewel", 
            0, 
            "total", 
            0
        );

        // Hands this GameObject to the reward utility before playback; MovieRewardCallback below
        // handles the statuses it reports.
        AdfurikunMovieRewardUtility.instance.setMovieRewardSrcObject(gameObject);
        AdfurikunMovieRewardUtility.instance.playMovieReward();
    }

    /// <summary>
    /// Continue path after a video: no jewels are spent and SaveData isn't called here. Raising the
    /// ad-continue count lowers the remaining number that Show displays next time.
    /// </summary>
    private void ActionContinue()
    {
        Screen.orientation = ScreenOrientation.AutoRotation;
        Singleton<GameSystem>.Instance.PopBackKeyCallback();
        Singleton<GameSystem>.Instance.GetGameRecordData().AddContinueTotalCount();
        Singleton<GameSystem>.Instance.GetGameRecordData().AddContinueShowAdCount();

        if (this.m_CallbackContinue == null)
        {
            return;
        }
        m_CallbackContinue();
    }


    #region 広告関連
    /// <summary>
    /// 広告表示完了時の処理.
    /// </summary>
    private void SuccessShowAd()
    {
        // Hides before continuing, then restarts the BGM that the START status stopped.
        Hide();
        ActionContinue();
        Singleton<SoundManager>.Instance.PlayBGM();
    }


    private void FailedShowAd()
    {
        // Failure is tracked only while a network is reachable; the error dialog appears either
        // way.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Singleton<TapjoyManager>.Instance.Tracking(
                "ad_video", 
                "ad_video", 
                "game_continue", 
                "failure", 
                0);
        }
        Singleton<DialogManager>.Instance.MessageDialogViewController.ShowNetworkError();
    }

    #endregion

    private void MovieRewardCallback(ArrayList arr)
    {
        // arr[0] holds the status as a boxed int, arr[1] the app ID and arr[2] the network key;
        // the as casts give null for non-string entries.
        AdfurikunMovieRewardUtility.ADF_MovieStatus status = (AdfurikunMovieRewardUtility.ADF_MovieStatus)(int)arr[0];
        string appID = arr[1] as string;
        string adNetworkKey = arr[2] as string;

        switch (status)
        {
            //広告未受け取り
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.NOT_PREPARED:
                // An unprepared video counts as a failure and shows the network error.
                FailedShowAd();
                Debug.Log(""+ appID + ":準備が未完了");
                break;

            //広告受け取り済み
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.PREPARED:
                Debug.Log("" + appID + ":準備完了(" + adNetworkKey + ")");
                break;

            //再生開始
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.START:
                Singleton<SoundManager>.Instance.StopBGM();
                Debug.Log("" + appID + ":再生開始");
                break;

            //再生完了（報酬付与条件達成）
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.FINISHED:
                Debug.Log("" + appID + ":再生完了");
                break;
                
            //再生失敗
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.FAILED:
                Debug.Log("" + appID + ":再生失敗");
                break;

            //再生終了（終了ボタンや戻る動作で完了）
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.CLOSE:
                // The continue is granted on CLOSE; FINISHED and FAILED only log.
                SuccessShowAd();
                Debug.Log("" + appID + ":閉じる");
                break;
        }
    }
}
