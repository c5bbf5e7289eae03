using System.Collections;
using UnityEngine;
using System;
using UnityEngine.UI;
using MasterData;

public class ShowAdDialogViewController : MonoBehaviour
{
    [SerializeField]
    Sprite[] m_BackGroundSprites;
    [SerializeField]
    Sprite[] m_TitleSprites;
    [SerializeField]
    Sprite[] m_NpcSprites;

    [SerializeField]
    DialogComponent m_Dialog = default;
    [SerializeField]
    Image m_BackGroundGimic = default;
    [SerializeField]
    Image m_TitleImage = default;

    /// <summary>ギミック画像.</summary>
    [SerializeField]
    Image m_ImageGimic = default;
    [SerializeField]
    Image m_QuestionBoxImage = default;
    [SerializeField]
    Image m_ImageNpc = default;
    [SerializeField]
    GameObject m_OkButton = default;
    [SerializeField]
    GameObject m_ShowAdButton = default;
    [SerializeField]
    GameObject m_GetItemButton = default;
    [SerializeField]
    GameObject m_CloseButton = default;
    /// <summary>ギミック名テキスト.</summary>
    [SerializeField]
    Text m_ItemNameText = default;
    /// <summary>ギミック詳細テキスト.</summary>
    [SerializeField]
    Text m_ItemDescriptionText = default;
    [SerializeField]
    Text m_MessageText = default;
    [SerializeField]
    Text m_ShowAdButtonText = default;
    [SerializeField]
    Text m_NotShowAdButtonText = default;
    [SerializeField]
    GameObject m_EffectParent = default;

    /// <summary>Yesコールバック.</summary>
    System.Action m_CallbackYes;
    /// <summary>Noコールバック.</summary>
    System.Action m_CallbackNo;
    /// <summary>レアかどうか.</summary>
    bool m_IsRare = false;
    /// <summary>動画見た後のアイテム付与かどうか.</summary>
    bool m_IsShowAfterAd;
    int m_GimicId;

    /// <summary>広告ダイアログを表示する.</summary>
    public void Show(int gimicId, bool isRare, System.Action yesCallback, System.Action noCallback)
    {
        if (Singleton<GameSystem>.Instance.IsGameOver())
        {
            return;
        }

        m_OkButton.gameObject.SetActive(false);
        m_ShowAdButton.gameObject.SetActive(false);
        m_GetItemButton.gameObject.SetActive(false);
        m_CloseButton.gameObject.SetActive(true);

        m_GimicId = gimicId;
        m_IsRare = isRare;
        m_IsShowAfterAd = false; //アドモブ見終わってから取得か最初から取得できるかどうか.

        //!!! 広告ダイアログ表示時には行動を起こすと広告ダイアログを閉じる
        Singleton<GameSystem>.Instance.PushBackKeyCallback(() =>
        {
            if (m_IsRare == false)//レアではない（最初から取得できるときかハートの時)
            {//広告なし
                OnClickButtonYes();
            }
            else//レアのとき
            {//広告の動画が再生されているかで挙動が異なる
                if (m_IsShowAfterAd == false)//広告動画再生前
                {//取得しないで閉じる
                    OnClickButtonNo();
                }
                else//広告動画再生されているとき
                {//取得して閉じる
                    OnClickButtonGet();
                }
            }
        });

        string key = string.Format("GIMIC_NAME_ID_{0}", m_GimicId);
        string value = TextResources.GetByKey(key);
        m_ItemNameText.text = value;
        m_ItemNameText.font = Singleton<ResourceManager>.Instance.GetFont();

        key = string.Format("GIMIC_DESCRIPTION_ID_{0}", m_GimicId);
        value = TextResources.GetByKey(key);
        m_ItemDescriptionText.text = value;
        m_ItemDescriptionText.font = Singleton<ResourceManager>.Instance.GetFont();

        m_ImageGimic.sprite = Singleton<ResourceManager>.Instance.GetGimicIconSprite(m_GimicId);
        if (isRare == false)
        {
            ShowNormalItem();
        }
        else
        {
            //まだ取得するかどうかは確定しない。取得する場合は2回押すことになる。
            ShowQuestionRareItem();
        }

        m_CallbackYes = yesCallback;
        m_CallbackNo = noCallback;

        m_Dialog.Show(null);

    }

    void ShowRareItemAfterAd()
    {
        m_CloseButton.gameObject.SetActive(false);

        m_ShowAdButton.gameObject.SetActive(false);
        m_GetItemButton.gameObject.SetActive(true);

        m_ImageGimic.gameObject.SetActive(true);
        m_QuestionBoxImage.gameObject.SetActive(false);

        m_ItemNameText.gameObject.SetActive(true);
        m_ItemDescriptionText.gameObject.SetActive(true);
        m_MessageText.gameObject.SetActive(false);

        m_IsShowAfterAd = true;
        m_Dialog.Show(null);

    }

    void ShowNormalItem()
    {


        m_ImageGimic.gameObject.SetActive(true);
        m_QuestionBoxImage.gameObject.SetActive(false);

        m_ItemNameText.gameObject.SetActive(true);
        m_ItemDescriptionText.gameObject.SetActive(true);

        m_TitleImage.sprite = m_TitleSprites[0];
        m_TitleImage.SetNativeSize();

        m_MessageText.gameObject.SetActive(false);
        m_CloseButton.gameObject.SetActive(false);


        m_OkButton.transform.localPosition = new Vector3(0, -370, 0);
        m_OkButton.gameObject.SetActive(true);

        m_ItemDescriptionText.transform.localPosition = new Vector3(0, -160, 0);

        m_BackGroundGimic.sprite = m_BackGroundSprites[0];

        m_EffectParent.gameObject.SetActive(false);

    }
    void ShowQuestionRareItem()
    {
        m_ImageGimic.gameObject.SetActive(false);
        m_QuestionBoxImage.gameObject.SetActive(true);

        m_ItemNameText.gameObject.SetActive(false);
        m_ItemDescriptionText.gameObject.SetActive(false);

        m_TitleImage.sprite = m_TitleSprites[1];
        m_TitleImage.SetNativeSize();

        m_MessageText.text = TextResources.GetByKey("GAME_SHOW_AD_DIALOG_MESSAGE");
        m_MessageText.font = Singleton<ResourceManager>.Instance.GetFont();

        m_MessageText.gameObject.SetActive(true);
        m_ShowAdButtonText.text = TextResources.GetByKey("CONTINUE_DIALOG_MESSAGE_FREE_BUTTON");
        m_ShowAdButtonText.font = Singleton<ResourceManager>.Instance.GetFont();

        m_NotShowAdButtonText.text = TextResources.GetByKey("NOT_SHOW_AD_BUTTON");
        m_NotShowAdButtonText.font = Singleton<ResourceManager>.Instance.GetFont();

        m_ShowAdButton.SetActive(true);

        m_ItemDescriptionText.transform.localPosition = new Vector3(0, -160, 0);
        m_MessageText.transform.localPosition = new Vector3(0, -160, 0);
        m_BackGroundGimic.sprite = m_BackGroundSprites[1];
        m_EffectParent.gameObject.SetActive(true);


        m_ShowAdButtonText.fontSize = 60;
        if (Singleton<GameSystem>.Instance.IsBigFont())
        {
            m_ShowAdButtonText.fontSize = 40;
        }

        m_ImageNpc.sprite = m_NpcSprites[0];
        if(m_GimicId == 302)
        {
            m_ImageNpc.sprite = m_NpcSprites[1];
            m_ImageGimic.gameObject.SetActive(true);
            m_QuestionBoxImage.gameObject.SetActive(false);
        }
    }

    /// <summary>広告ダイアログを非表示にする.</summary>
    public void Hide()
    {
        m_Dialog.Hide();
    }

    public bool IsShow()
    {
        return this.gameObject.activeSelf;
    }

    public void OnClickButtonGet()
    {
        Hide();
        GetItem();
    }

    public void OnClickButtonYes()
    {
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON);

        if (m_IsRare == false)
        {
            Hide();
            GetItem();
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            FailedShowAd();
        }
        else
        {
            //ここから広告トラッキング
            string tapSendStr_stageString = string.Format("stage_{0}", Singleton<StageManager>.Instance.GetStageNum());//ステージ数
            if (m_GimicId != 302)
            {//アイテム
                Singleton<TapjoyManager>.Instance.Tracking("pierrot", "pierrot-video_start", tapSendStr_stageString, "item_pierrot");

            }
            else
            {//ハート
                Singleton<TapjoyManager>.Instance.Tracking("pierrot", "pierrot-video_start", tapSendStr_stageString, "heart_pierrot");

            }

            //アドフリクン
            AdfurikunMovieRewardUtility.instance.setMovieRewardSrcObject(this.gameObject);

            // 動画報酬再生
            AdfurikunMovieRewardUtility.instance.playMovieReward();
        }

        //広告を見たら広告ダイアログ消す処理は動画を閉じたときに行う
    }

    public void OnClickButtonNo()
    {
        Singleton<GameSystem>.Instance.PopBackKeyCallback();
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_2_CLICK_CLOSE);

        if (m_CallbackNo == null)
        {
            return;
        }
        m_CallbackNo.Invoke();

        Hide();
    }

    void GetItem()
    {
        Singleton<ViewControllerManager>.Instance.GimicSelectViewController.Reset();

        Screen.orientation = ScreenOrientation.Landscape;

        if (m_IsRare)
        {
            Singleton<GameSystem>.Instance.GetUserRecordData().AddGetRareGimic();
#if UNITY_IOS || UNITY_EDITOR
		Singleton<GameCenterManager>.Instance.SendBuyRareGimicAchievement( Singleton<GameSystem>.Instance.GetUserRecordData().TotalCountGetRareGimic );
#endif
        }

        if (m_CallbackYes != null)
        {
            m_CallbackYes.Invoke();
        }

        Singleton<GameSystem>.Instance.PopBackKeyCallback();
    }

    void SuccessShowAd()
    {
        if (m_GimicId != 302)
        {
            ShowRareItemAfterAd();
        }
        else
        {
            OnClickButtonGet();
        }

        string tapSendStr_stageString = string.Format("stage_{0}", Singleton<StageManager>.Instance.GetStageNum());//ステージ数
        if (m_GimicId != 302)
        {
            Singleton<TapjoyManager>.Instance.Tracking("bonus", "bonus-rare_item_ad"  ,MasterData.Gimics.Get(m_GimicId).name);
            Singleton<TapjoyManager>.Instance.Tracking("pierrot", "pierrot-video_finish", tapSendStr_stageString, "item_pierrot");

        }
        else
        {//ハート
            Singleton<TapjoyManager>.Instance.Tracking("bonus", "bonus-heart_ad", 1);
            Singleton<TapjoyManager>.Instance.Tracking("pierrot", "pierrot-video_finish", tapSendStr_stageString, "heart_pierrot");
        }

        Singleton<SoundManager>.Instance.PlayBGM();

    }

    void FailedShowAd()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (m_GimicId != 302)
            {
                Singleton<TapjoyManager>.Instance.Tracking("ad_video", "ad_video", "game_item_pierrot", "failure");
            }
            else
            {
                Singleton<TapjoyManager>.Instance.Tracking("ad_video", "ad_video", "game_heart_pierrot", "failure");
            }
        }
        Singleton<DialogManager>.Instance.MessageDialogViewController.ShowNetworkError();

    }

    /// <summary>動画報酬コールバック.</summary>
    /// <param name="arr">コールバック情報.</param>
    private void MovieRewardCallback(ArrayList arr)
    {
        // ステータス以外の情報
        AdfurikunMovieRewardUtility.ADF_MovieStatus status
            = (AdfurikunMovieRewardUtility.ADF_MovieStatus)arr[(int)AdfurikunMovieRewardUtility.ADF_MovieResultInfo.ADF_RESULT_STATUS];

        string appId = arr[(int)AdfurikunMovieRewardUtility.ADF_MovieResultInfo.ADF_RESULT_APPID] as string;
        string adNetworkKey = arr[(int)AdfurikunMovieRewardUtility.ADF_MovieResultInfo.ADF_RESULT_ADNETWORKKEY] as string;

        switch (status)
        {
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_PREPARE_NG:
                // 再生準備が未完了で報酬獲得を得られなかった

                FailedShowAd();

                Debug.Log(string.Empty
                    + appId + ":準備が未完了");
                break;

            case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_PREPARE_OK:
                // 再生準備完了

                Debug.Log(string.Empty
                    + appId + ":準備完了(" + adNetworkKey + ")");
                break;

            case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_PLAYING_START:
                // BGM停止
                Singleton<SoundManager>.Instance.StopBGM();
                // 再生開始

                Debug.Log(string.Empty
                    + appId + ":再生開始");
                break;

            case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_PLAYING_FINISH:
                // 再生完了

                Debug.Log(string.Empty
                    + appId + ":再生完了");
                break;

            case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_PLAYING_FAILURE:
                // 再生開始後の再生失敗

                Debug.Log(string.Empty
                    + appId + ":再生失敗");
                break;

            case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_SHOW_CLOSED:
                // ユーザの操作により、動画リワードを閉じた
                SuccessShowAd();

                Debug.Log(string.Empty
                    + appId + ":閉じる");

                break;

            default:
                break;
        }
    }
}
