/*
 * Runs the language selection dialog: Show opens it and registers a back-key callback, and each
 * language handler stores the chosen language string in the user data, saves it, refreshes the
 * option screen text, re-marks the selected button and then sends a tracking event. The close
 * button and the back key both go through OnClickCloseButton, which removes the back-key callback
 * and hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using MasterData;

public class ChangeLanguageDialogViewController : MonoBehaviour
{
    /// <summary>
    /// Index 0 is drawn on every unselected language button and index 1 on the current one, so the
    /// array needs at least two entries.
    /// </summary>
    [SerializeField]
    Sprite[] m_ButtonSprites = default; // ボタンStateSprite

    [SerializeField]
    DialogComponent m_Dialog = default;
    [SerializeField]
    GameObject m_BackButton = default;

    [SerializeField]
    Image[] m_ButtonImages = default;

    /// <summary>
    /// Pairs with OnClickCloseButton: the callback pushed here is only popped there, so calling
    /// Hide on its own leaves it registered.
    /// </summary>
    public void Show()
    {
        // !!! 自分で閉じるダイアログにて表示されている間はキー入力を制限する
        Singleton<GameSystem>.Instance.PushBackKeyCallback(() =>
        {
            OnClickCloseButton();
        });

        m_Dialog.Show(null);

        SetButtonImages();
    }

    /// <summary>言語変更ダイアログを非表示にする.</summary>
    public void Hide()
    {
        m_Dialog.Hide();
    }

    public void OnClickCloseButton()
    {
        Singleton<GameSystem>.Instance.PopBackKeyCallback();

        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_2_CLICK_CLOSE);
        Hide();
    }

    ///言語ボタンの画像すべてをセットして回る
    private void SetButtonImages()
    {
        for (int i = 0; i < m_ButtonImages.Length; i++)
        {
            m_ButtonImages[i].sprite = m_ButtonSprites[0];
        }

        //現在言語番号をゲット
        int languageIndex = Singleton<GameSystem>.Instance.GetCurrentLanguageIndex();
        //該当番号の画像を選択中に変更
        m_ButtonImages[languageIndex].sprite = m_ButtonSprites[1];
        return;
    }

    /// <summary>
    /// The numbers 0 to 11 passed by the handlers below index LANGUAGE_STR_LIST. The steps run in
    /// order: set, save, refresh the option screen text, then redraw the buttons, so the highlight
    /// is read back after the new language is stored. Because SetButtonImages highlights by
    /// GetCurrentLanguageIndex, m_ButtonImages is expected to follow the same numbering.
    /// </summary>
    void OnClickButton( int index )
    {
        //タッチSE
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON);

        //番号指定で言語得られる。それをセットさせてあげる
        Singleton<GameSystem>.Instance.GetUserData().LanguageSetting = Singleton<GameSystem>.Instance.LANGUAGE_STR_LIST[index];
        //変更したら保存
        Singleton<GameSystem>.Instance.SaveUserData();
        Singleton<ViewControllerManager>.Instance.TopOptionViewController.UpdateText();
        //ボタン画像を更新
        SetButtonImages();

        return;
    }

    // 各国語セット
    public void OnClickEnglish() 
    {
        OnClickButton(0);
        Singleton<TapjoyManager>.Instance.Tracking("option", "option-language", "english");

    }
    public void OnClickJapanese() 
    {
        OnClickButton(1);
        Singleton<TapjoyManager>.Instance.Tracking("option", "option-language", "japanese");

    }
    public void OnClickChineseTraditional() 
    {
        OnClickButton(2);
        Singleton<TapjoyManager>.Instance.Tracking("option", "option-language", "chinese_traditional");

    }
    public void OnClickChineseSimplified() 
    {
        OnClickButton(3);
        Singleton<TapjoyManager>.Instance.Tracking("option", "option-language", "chinese_simplified");

    }
    public void OnClickSpanish() 
    {
        OnClickButton(4);
        Singleton<TapjoyManager>.Instance.Tracking("option", "option-language", "spanish");

    }
    public void OnClickFrench() 
    {
        OnClickButton(5);
        Singleton<TapjoyManager>.Instance.Tracking("option", "option-language", "french");

    }
    public void OnClickRussian() 
    {
        OnClickButton(6);
        Singleton<TapjoyManager>.Instance.Tracking("option", "option-language", "russian");
    }
    public void OnClickGerman() 
    {
        OnClickButton(7);
        Singleton<TapjoyManager>.Instance.Tracking("option", "option-language", "german");

    }
    public void OnClickKorean() 
    {
        OnClickButton(8);
        Singleton<TapjoyManager>.Instance.Tracking("option", "option-language", "korean");

    }
    public void OnClickPortuguese() 
    {
        OnClickButton(9);
        Singleton<TapjoyManager>.Instance.Tracking("option", "option-language", "portuguese");

    }
    public void OnClickThai() 
    {
        OnClickButton(10);
        Singleton<TapjoyManager>.Instance.Tracking("option", "option-language", "thai");

    }
    public void OnClickArabic() 
    {
        OnClickButton(11);
        Singleton<TapjoyManager>.Instance.Tracking("option", "option-language", "arabic");
    }

}
