/*
 * Runs the free-jewel bonus in three stages. The player picks one of three wobbling boxes, a
 * weighted random draw sets a bonus percentage, and watching a rewarded video grants the base
 * jewel amount scaled by that percentage. m_State moves from SHOW_SELECT to BOX_SELECTED to
 * SHOWED_AD, and Show, ShowOpenBox and ShowGetJewel each rearrange the same UI objects and reopen
 * the dialog for their stage. Hide pops the back-key callback that Show pushed. It then calls the
 * cancel callback while the player is still selecting, or the hide callback with the computed
 * jewel amount. Closing after a box opens but before the video resets the bonus to 100, which pays
 * the base amount.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

/// <summary>
/// フリージュエルボーナスボックスダイアログ
/// </summary>
public class FreeJewelBonusBoxDialogViewController : MonoBehaviour
{
    /// <summary>
    /// ダイアログ状態
    /// </summary>
    public enum STATE
    {
        /// <summary>
        /// なし
        /// </summary>
        NONE,
        /// <summary>
        /// ボックス選択中。
        /// </summary>
        SHOW_SELECT,
        /// <summary>
        /// ボックス選択完了後。（広告再生前）
        /// </summary>
        BOX_SELECTED,
        /// <summary>
        /// 広告再生終了後
        /// </summary>
        SHOWED_AD,
    }

    /// <summary>
    /// ダイアログコンポーネント
    /// </summary>
    [SerializeField]
    private DialogComponent m_Dialog;
    /// <summary>
    /// ボックス画像
    /// </summary>
    [SerializeField]
    private Sprite[] m_BoxSprites;
    /// <summary>
    /// 背景スプライト
    /// </summary>
    [SerializeField]
    private Sprite[] m_BackGroundSprites;
    /// <summary>
    /// 背景
    /// </summary>
    [SerializeField]
    private Image m_BackGround;
    /// <summary>
    /// タイトルテキスト
    /// </summary>
    [SerializeField]
    private Text m_TitleText;
    /// <summary>
    /// 表示メッセージ
    /// </summary>
    [SerializeField]
    private Text m_MessageText;
    /// <summary>
    /// OKボタンテキスト
    /// </summary>
    [SerializeField]
    private Text m_OkButtonText;
    /// <summary>
    /// 取得ジュエルテキスト
    /// </summary>
    [SerializeField]
    private Text m_GetJewelText;
    /// <summary>
    /// ボックスの親オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_BoxesParent;
    /// <summary>
    /// ボックスボタン
    /// </summary>
    [SerializeField]
    private Button[] m_BoxButtons;
    /// <summary>
    /// ボックス画像
    /// </summary>
    [SerializeField]
    private Image[] m_BoxImages;
    /// <summary>
    /// ボックステキスト
    /// </summary>
    [SerializeField]
    private Text[] m_BoxTexts;
    /// <summary>
    /// 取得ジュエルの親オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_GetJewelParent;
    /// <summary>
    /// OKボタンの親オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_OkButtonParent;
    /// <summary>
    /// 閉じるボタンの親オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_CloseButtonParent;
    /// <summary>
    /// エフェクトの親オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_EffectParent;
    /// <summary>
    /// 光線オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_LineObject;
    /// <summary>
    /// ビデオ画像オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_VideoImageObject;
    /// <summary>
    /// ダイアログ非表示コールバック
    /// </summary>
    private Action<int> m_CallbackHide;
    /// <summary>
    /// キャンセルコールバック
    /// </summary>
    private Action m_CallbackCancel;
    /// <summary>
    /// 箱を回すアニメーションの比率
    /// </summary>
    private float m_Ratio;
    /// <summary>
    /// ボーナス値（100なら×1.0）
    /// </summary>
    private int m_BonusNum;
    /// <summary>
    /// 広告表示完了したか
    /// </summary>
    private bool m_IsShowAd;
    /// <summary>
    /// ボックスを開けたか
    /// </summary>
    private bool m_IsOpenedBox;
    /// <summary>
    /// 選択したボックス
    /// </summary>
    private int m_SelectedBoxIndex;
    /// <summary>
    /// 状態。
    /// </summary>
    private STATE m_State;

    /// <summary>
    /// 状態を変更する
    /// </summary>
    /// <param name="state"></param>
    private void ChangeState(STATE state)
    {
        m_State = state;
    }

    void Update()
    {
        // The wobble stops once a box is opened; Show clears the flag.
        if (m_IsOpenedBox)
        {
            return;
        }

        // The ratio cycles from 0 to 1 every 0.2 seconds of unscaled time and wraps to 0 rather
        // than keeping the overshoot.
        m_Ratio += Time.unscaledDeltaTime * 5.0f;
        if (m_Ratio >= 1.0f)
        {
            m_Ratio = 0.0f;
        }

        // The ratio maps to 0–180 degrees, whose sine goes 0→1→0; at a ratio of 0.5 the angle is
        // 90 and the sine is 1. Each box therefore rocks from 358 toward 362 degrees and back.
        float angle = Util.Lerp.Linear(m_Ratio, 0.0f, 180.0f);
        float ratio = Mathf.Sin(Mathf.Deg2Rad * angle);

        // Every box gets the same angle. m_BoxButtons, m_BoxImages and m_BoxTexts are indexed
        // together here, in Show and in ShowOpenBox, so they must be the same length.
        for (int i = 0; i < m_BoxButtons.Length; ++i)
        {
            m_BoxButtons[i].transform.localRotation = Quaternion.Euler
            (
                0.0f,
                0.0f,
                Util.Lerp.Linear(ratio, 358.0f, 362.0f)
            );
        }
    }

    /// <summary>
    /// ダイアログ表示
    /// </summary>
    /// <param name="callbackHide">ダイアログ非表示コールバック</param>
    /// <param name="callbackCancel">キャンセルコールバック</param>
    public void Show( Action<int> callbackHide, Action callbackCancel )
    {
        ChangeState(STATE.SHOW_SELECT);
        m_IsShowAd = false;
        m_IsOpenedBox = false;
        // -1 means no box is chosen yet.
        m_SelectedBoxIndex = -1;
        m_CallbackHide = callbackHide;
        m_CallbackCancel = callbackCancel;

        //backkey
		Singleton<GameSystem>.Instance.PushBackKeyCallback
        (
            () =>
            {
                // The back key works like the close button at every stage; Hide pops this entry.
                OnClickCloseButton();
            }

        );

        // Resets every box to the closed sprite, makes it clickable and shows its label.
        for(int i = 0; i < m_BoxButtons.Length; ++i)
        {
            m_BoxTexts[i].gameObject.SetActive(true);
            m_BoxButtons[i].interactable = true;
            m_BoxImages[i].sprite = m_BoxSprites[0];
        }

        m_BackGround.sprite = m_BackGroundSprites[0];

        m_OkButtonText.text = MasterData.TextResources.GetByKey("COMMON_BUTTON_OK");
        m_OkButtonText.font = Singleton<ResourceManager>.Instance.GetEnglishFont();

        m_TitleText.text = MasterData.TextResources.GetByKey("FREE_JEWEL_GET_DIALOG_TITLE");
        m_TitleText.font = Singleton<ResourceManager>.Instance.GetFont();
        m_MessageText.text = MasterData.TextResources.GetByKey("FREE_JEWEL_SELECT_BOX_MESSAGE");
        m_MessageText.font = Singleton<ResourceManager>.Instance.GetFont();
        // Positions for the selection layout. The later stages move the same objects, so each
        // stage sets all the positions it relies on.
        m_TitleText.transform.localPosition = new Vector3(0.0f, 300.0f, 0.0f);
        m_MessageText.transform.localPosition = new Vector3(0.0f, -270.0f, 0.0f);
        m_BoxesParent.transform.localPosition = new Vector3(0.0f, 35.0f, 0.0f);


        // Big-font settings use 45 instead of 50, and all three stages apply the same rule.
        m_MessageText.fontSize = 50;
        if(Singleton<GameSystem>.Instance.IsBigFont())
            m_MessageText.fontSize = 45;


        m_BoxesParent.SetActive(true);
        m_GetJewelParent.SetActive(false);
        m_OkButtonParent.SetActive(false);
        m_TitleText.gameObject.SetActive(true);
        m_EffectParent.SetActive(false);
        m_LineObject.SetActive(true);

        // Calling m_Dialog.Show again in the later stages replays the scale-in for each stage
        // change.
        m_Dialog.Show();
    }

    /// <summary>
    /// 開いたボックス表示
    /// </summary>
    private void ShowOpenBox()
    {
        // After this state, Hide pays out instead of calling the cancel callback.
        ChangeState(STATE.BOX_SELECTED);
        m_IsOpenedBox = true;

        m_VideoImageObject.SetActive(true);
        // Percent becomes a multiplier for the OK button, which starts the video: a bonus of 150
        // shows "X1.5".
        float ratio = m_BonusNum / 100.0f;
        m_OkButtonText.text = string.Format("X{0}", ratio);

        for (int i = 0; i < m_BoxButtons.Length; ++i)
        {
            m_BoxTexts[i].gameObject.SetActive(false);
            // Only the chosen box stays interactable and switches to the opened sprite.
            m_BoxButtons[i].interactable = (i == m_SelectedBoxIndex);

            if (i == m_SelectedBoxIndex)
            {
                m_BoxImages[i].sprite = m_BoxSprites[1];
            }
        }

        // A bonus above VALUE_1 counts as the good result, with the alternate background and
        // effects. A bonus at or below VALUE_1 gets the plain message.
        if (m_BonusNum > MasterData.GameDefines.GetByKey("KEY_FREE_JEWEL_VALUE_1"))
        {
            m_MessageText.text = string.Format(MasterData.TextResources.GetByKey("FREE_JEWEL_SELECT_RESULT_GOOD"), ratio);
            m_BackGround.sprite = m_BackGroundSprites[1];
            m_EffectParent.gameObject.SetActive(true);
        }
        else
        {
            m_MessageText.text = string.Format(MasterData.TextResources.GetByKey("FREE_JEWEL_SELECT_RESULT_BAD"), ratio);
            m_EffectParent.gameObject.SetActive(false);
        }

        m_MessageText.font = Singleton<ResourceManager>.Instance.GetFont();
        // Shows the base jewel amount before any multiplier.
        m_GetJewelText.text = string.Format("X{0}", MasterData.GameDefines.GetByKey("KEY_TIME_BONUS_GET_JEWEL"));
        m_MessageText.fontSize = 50;
        if(Singleton<GameSystem>.Instance.IsBigFont())
            m_MessageText.fontSize = 45;

        m_EffectParent.transform.localPosition = new Vector3(0.0f, 60.0f, 0.0f);
        m_MessageText.transform.localPosition = new Vector3(0.0f, 270.0f, 0.0f);
        m_BoxesParent.transform.localPosition = new Vector3(0.0f, -150.0f, 0.0f);
        m_OkButtonParent.transform.localPosition = new Vector3(0.0f, -370.0f, 0.0f);
        m_GetJewelParent.transform.localPosition = new Vector3(-30.0f, 50.0f, 0.0f);

        m_GetJewelParent.SetActive(true);
        m_OkButtonParent.SetActive(true);
        m_TitleText.gameObject.SetActive(false);
        m_CloseButtonParent.SetActive(true);
        m_LineObject.SetActive(false);

        m_Dialog.Show();
    }

    /// <summary>
    /// ジュエル表示
    /// </summary>
    private void ShowGetJewel()
    {
        ChangeState(STATE.SHOWED_AD);

        if (m_BonusNum > MasterData.GameDefines.GetByKey("KEY_FREE_JEWEL_VALUE_1"))
        {
            m_BackGround.sprite = m_BackGroundSprites[1];
            m_EffectParent.gameObject.SetActive(true);
        }
        else
        {
            m_BackGround.sprite = m_BackGroundSprites[0];
            m_EffectParent.gameObject.SetActive(false);
        }

        m_VideoImageObject.SetActive(false);
        m_OkButtonText.text = MasterData.TextResources.GetByKey("COMMON_BUTTON_OK");
        m_OkButtonText.font = Singleton<ResourceManager>.Instance.GetEnglishFont();
        m_MessageText.text = MasterData.TextResources.GetByKey("FREE_JEWEL_GET_DIALOG_MESSAGE");
        m_MessageText.font = Singleton<ResourceManager>.Instance.GetFont();

        // Integer math multiplies before dividing. A base of 10 with a bonus of 150 gives 1500/100
        // = 15; with a bonus of 125 it gives 12, and the fraction is dropped.
        int ratio = MasterData.GameDefines.GetByKey("KEY_TIME_BONUS_GET_JEWEL") * m_BonusNum / 100;
        m_GetJewelText.text = string.Format("X{0}", ratio);
        m_MessageText.fontSize = 50;
        if(Singleton<GameSystem>.Instance.IsBigFont())
            m_MessageText.fontSize = 45;

        m_MessageText.transform.localPosition = new Vector3(0.0f, 270.0f, 0.0f);
        m_BoxesParent.transform.localPosition = new Vector3(0.0f, -150.0f, 0.0f);
        m_OkButtonParent.transform.localPosition = new Vector3(0.0f, -370.0f, 0.0f);
        m_GetJewelParent.transform.localPosition = new Vector3(-30.0f, 50.0f, 0.0f);
        m_EffectParent.transform.localPosition = new Vector3(0.0f, 60.0f, 0.0f);

        m_GetJewelParent.SetActive(true);
        m_OkButtonParent.SetActive(true);
        m_TitleText.gameObject.SetActive(false);
        // The close button is hidden. OK now closes the dialog because m_IsShowAd is set.
        m_CloseButtonParent.SetActive(false);

        m_Dialog.Show();
    }

    /// <summary>
    /// ダイアログ非表示
    /// </summary>
    public void Hide()
    {
        // While still selecting, Hide only cancels, and the drawn bonus is never used.
        Singleton<GameSystem>.Instance.PopBackKeyCallback();
        m_Dialog.Hide();

        if (m_State == STATE.SHOW_SELECT)
        {
            if (m_CallbackCancel != null)
            {
                m_CallbackCancel();
            }
            return;
        }

        // Same formula as ShowGetJewel. When closed before the video, OnClickCloseButton has set
        // the bonus to 100, so a base of 10 pays 10.
        int bonus = MasterData.GameDefines.GetByKey("KEY_TIME_BONUS_GET_JEWEL") * m_BonusNum / 100;
        if (m_CallbackHide != null)
        {
            m_CallbackHide( bonus );
        }
    }

    /// <summary>
    /// OKボタンクリック
    /// </summary>
    public void OnClickOkButton()
    {
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);

        // After the video, OK closes and pays out. Before it, OK starts the video.
        if (m_IsShowAd)
        {
            Hide();
            return;
        }

        // Offline, the error dialog is shown and no video starts.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            FailedShowAd();
            return;
        }

        // Hands this GameObject to the reward utility before playback; MovieRewardCallback handles
        // the statuses it reports.
        AdfurikunMovieRewardUtility.instance.setMovieRewardSrcObject( gameObject );
        AdfurikunMovieRewardUtility.instance.playMovieReward();
    }

    /// <summary>
    /// ボックスクリック共通処理
    /// </summary>
    private void OnClickBoxButton()
    {
        // Clicks outside the selection stage are ignored, so a second tap can't redraw the bonus.
        if (m_State == STATE.SHOW_SELECT)
        {
            m_BonusNum = GetBonusNum();
            ShowOpenBox();
        }
    }

    /// <summary>
    /// ボーナス数取得
    /// </summary>
    private int GetBonusNum()
    {
        // Weighted draw over three weights. Weights of 60, 30 and 10 make a total of 100: a random
        // 0–59 gives VALUE_1, 60–89 gives VALUE_2 and 90–99 gives VALUE_3, since the integer Range
        // excludes its upper bound.
        int total = 0;

        total += MasterData.GameDefines.GetByKey("KEY_FREE_JEWEL_WEIGHT_1");
        total += MasterData.GameDefines.GetByKey("KEY_FREE_JEWEL_WEIGHT_2");
        total += MasterData.GameDefines.GetByKey("KEY_FREE_JEWEL_WEIGHT_3");

        int random = UnityEngine.Random.Range(0, total);

        int key = MasterData.GameDefines.GetByKey("KEY_FREE_JEWEL_WEIGHT_1");

        if (random < key)
        {
            return MasterData.GameDefines.GetByKey("KEY_FREE_JEWEL_VALUE_1");
        }

        key += MasterData.GameDefines.GetByKey("KEY_FREE_JEWEL_WEIGHT_2");

        if (random < key)
        {
            return MasterData.GameDefines.GetByKey("KEY_FREE_JEWEL_VALUE_2");
        }

        return MasterData.GameDefines.GetByKey("KEY_FREE_JEWEL_VALUE_3");
    }

    /// <summary>
    /// ボックス１クリック
    /// </summary>
    public void OnClickBox1()
    {
        // The index is set before the shared handler so ShowOpenBox marks this box as opened.
        m_SelectedBoxIndex = 0;
        OnClickBoxButton();
    }

    /// <summary>
    /// ボックス２クリック
    /// </summary>
    public void OnClickBox2()
    {
        m_SelectedBoxIndex = 1;
        OnClickBoxButton();
    }

    /// <summary>
    /// ボックス３クリック
    /// </summary>
    public void OnClickBox3()
    {
        m_SelectedBoxIndex = 2;
        OnClickBoxButton();
    }

    /// <summary>
    /// 閉じるボタンクリック
    /// </summary>
    public void OnClickCloseButton()
    {
        // Before the video, the drawn bonus drops to 100 (×1.0); after the video, the drawn bonus
        // is kept.
        if (!m_IsShowAd)
        {
            m_BonusNum = 100;
        }
        Hide();
    }

    /// <summary>
    /// 広告表示完了時のコールバック
    /// </summary>
    private void SuccessShowAd()
    {
        // Restores auto-rotation and the BGM stopped on START, and marks the video as watched
        // before showing the reward stage.
        Screen.orientation = ScreenOrientation.AutoRotation;
        Singleton<SoundManager>.Instance.PlayBGM();
        m_IsShowAd = true;
        Singleton<TapjoyManager>.Instance.Tracking("bonus", "bonus-free_jewel_ad", 1);
        ShowGetJewel();
    }

    /// <summary>
    /// 広告表示失敗時のコールバック
    /// </summary>
    private void FailedShowAd()
    {
        // Failure is tracked only while a network is reachable; the error dialog appears either
        // way.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Singleton<TapjoyManager>.Instance.Tracking("ad_video", "ad_video", "top_free_jewel", "failure", 0);
        }

        Singleton<DialogManager>.Instance.MessageDialogViewController.ShowNetworkError();
    }

    /// <summary>
    /// ムービー再生時に呼ばれるメソッド
    /// </summary>
    /// <param name="arr">
    /// arr[0]: AdfurikunMovieRewardUtility.ADF_MovieStatus
    /// arr[1]: appID
    /// arr[2]: adNetworkKey
    /// </param>
    private void MovieRewardCallback(ArrayList arr)
    {
        // arr[0] holds the status as a boxed int; arr[1] and arr[2] become null if they aren't
        // strings.
        AdfurikunMovieRewardUtility.ADF_MovieStatus status = (AdfurikunMovieRewardUtility.ADF_MovieStatus)(int)arr[0];
        string appID = arr[1] as string;
        string adNetworkKey = arr[2] as string;

        switch (status)
        {
            //広告未受け取り
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.NOT_PREPARED:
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
                // The reward stage opens on CLOSE; FINISHED and FAILED only log.
                SuccessShowAd();
                Debug.Log("" + appID + ":閉じる");
                break;
        }
    }
}
