/*
 * Drives a reusable message dialog and a separate simple dialog, reconfiguring one shared set of
 * texts, buttons and positions for each variant. Every Show method pushes a back-key handler onto
 * GameSystem, stores its callbacks in fields and chooses which buttons are active. The click
 * handlers pop that handler, play a sound, hide the dialog and then invoke the stored callback.
 * The callback fields outlive a single showing, so a variant that does not set one leaves the
 * previous value in place.
 */
using UnityEngine;
using UnityEngine.UI;
using MasterData;
using System;

public class MessageDialogViewController : MonoBehaviour
{
	[SerializeField] DialogComponent m_Dialog;      // 表示に使用してるComponent
	[SerializeField] DialogComponent m_SimpleDialog;      // 表示に使用してるComponent
	[SerializeField] Text m_Message;
	[SerializeField] Text m_SimpleDialogMessage;
	[SerializeField] Text m_TextButton1;
	[SerializeField] Text m_TextButton2;
	[SerializeField] GameObject m_Button1;
	[SerializeField] GameObject m_Button2;
	[SerializeField] GameObject m_ShowAdButton;
	[SerializeField] GameObject m_ButtonClose;

	System.Action m_CallbackButton1;
	System.Action m_CallbackButton2;
	System.Action m_CallbackButtonClose;
	System.Action m_CallbackSimpleDialogButton;

	/// <summary>
	/// 表示されてるかどうか
	/// </summary>
	public bool IsShow()
	{
		return this.gameObject.activeSelf;
	}

	/// <summary>
	/// セーブデータ保存確認ダイアログを出力
	/// </summary>
	public void ShowSaveGameDataSimpleDialog(System.Action callback)
	{
		// The back key acts like pressing OK, since this simple dialog has only the one callback.
		GameSystem.Instance.PushBackKeyCallback(() => {
			OnClickSimpleDialogOKButton();
		});
		m_SimpleDialog.Show(null);
		// The text for SAVE_DATA_DESCRIPTION is used as a format string, with "LOAD" filled in as
		// argument {0}.
		m_SimpleDialogMessage.text = string.Format(MasterData.TextResources.GetByKey("SAVE_DATA_DESCRIPTION"), "LOAD");
		m_SimpleDialogMessage.font = ResourceManager.Instance.GetFont();

		m_CallbackSimpleDialogButton = callback;
	}

    void Show()
    {
        m_Dialog.Show(null);
    }

    /// <summary>
    /// チュートリアルダイアログ
    /// ボタンそれぞれにCallbackを追加
    /// </summary>
    public void ShowDialogForTutorial(System.Action callbackButton1, System.Action callbackButton2)
    {
		// The back key takes the close path, which runs callbackButton2 because that callback is
		// stored in the close-callback field below.
		GameSystem.Instance.PushBackKeyCallback(() => {
			OnClickCloseButton();
		});

		Show();
        m_Message.text = MasterData.TextResources.GetByKey("RESULT_TUTORIAL_DIALOG_TITLE");
        m_Message.font = ResourceManager.Instance.GetFont();

        m_TextButton1.text = MasterData.TextResources.GetByKey("TUTORIAL_DIALOG_BUTTON1");
        m_TextButton1.font = ResourceManager.Instance.GetFont();

        m_TextButton2.text = MasterData.TextResources.GetByKey("TUTORIAL_DIALOG_BUTTON2");
        m_TextButton2.font = ResourceManager.Instance.GetFont();

		// Fixed local positions stack the message, button 1 and button 2 for this two-button
		// layout; the other variants move these objects again, so each Show sets its own
		// positions.
		m_Message.transform.localPosition = new Vector3(0, -45, 0);
		m_Button1.transform.localPosition = new Vector3(0, -260, 0);
		m_Button2.transform.localPosition = new Vector3(0, -390, 0);
		m_Button1.SetActive(true);
		m_Button2.SetActive(true);
		m_ShowAdButton.SetActive(false);
		m_ButtonClose.SetActive(false);

		m_CallbackButton1 = callbackButton1;
        // Button 2 has no callback field of its own: OnClickButton2 forwards to
        // OnClickCloseButton, which runs this callback.
        m_CallbackButtonClose = callbackButton2;
    }

	/// <summary>
	/// ボタン1つと閉じるボタンのダイアログを表示
	/// </summary>
	public void ShowOneButtonDialog(string message, Action callbackButton1, Action callbackButtonClose)
	{
		GameSystem.Instance.PushBackKeyCallback(() => {
			OnClickCloseButton();
		});

		Show();
        m_Message.text = message;
        m_Message.font = ResourceManager.Instance.GetFont();

        m_TextButton1.text = MasterData.TextResources.GetByKey("COMMON_BUTTON_OK");
        // The OK label uses GetEnglishFont while the message uses GetFont.
        m_TextButton1.font = ResourceManager.Instance.GetEnglishFont();

		m_Message.transform.localPosition = new Vector3(0, -100, 0);
		m_Button1.transform.localPosition = new Vector3(0, -370, 0);
		m_Button1.SetActive(true);
		m_Button2.SetActive(false);
		m_ShowAdButton.SetActive(false);
		m_ButtonClose.SetActive(true);

		m_CallbackButton1 = callbackButton1;
        m_CallbackButtonClose = callbackButtonClose;
	}

	/// <summary>
	/// 広告ボタンと閉じるボタンのダイアログを表示
	/// </summary>
	public void ShowOneButtonDialogForAd(string message, Action callbackButton1, Action callbackButtonClose = null)
	{
		GameSystem.Instance.PushBackKeyCallback(() => {
			OnClickCloseButton();
		});

		Show();
		m_Message.text = message;
		m_Message.font = ResourceManager.Instance.GetFont();

		m_TextButton1.text = MasterData.TextResources.GetByKey("COMMON_BUTTON_OK");
		m_TextButton1.font = ResourceManager.Instance.GetEnglishFont();

		m_Message.transform.localPosition = new Vector3(0, -100, 0);
		m_ShowAdButton.transform.localPosition = new Vector3(0, -380, 0);
		m_Button1.SetActive(false);
		m_Button2.SetActive(false);
		m_ShowAdButton.SetActive(true);
		m_ButtonClose.SetActive(true);

		m_CallbackButton1 = callbackButton1;
		// With the default null close callback, closing only hides the dialog, because
		// OnClickCloseButton skips a null callback.
		m_CallbackButtonClose = callbackButtonClose;
	}

	/// <summary>
	/// ボタン1つのダイアログを表示
	/// </summary>
	public void ShowOneButtonDialog(string message, Action callbackButton1)
	{
		// Unlike the other one-button overload, this layout has no close button, so the back key
		// confirms through OnClickButton1.
		GameSystem.Instance.PushBackKeyCallback(() => {
		OnClickButton1();
		});

		Show();
        m_Message.text = message;
        m_Message.font = ResourceManager.Instance.GetFont();

        m_TextButton1.text = MasterData.TextResources.GetByKey("COMMON_BUTTON_OK");
        m_TextButton1.font = ResourceManager.Instance.GetEnglishFont();

		m_Message.transform.localPosition = new Vector3(0, -100, 0);
		m_Button1.transform.localPosition = new Vector3(0, -370, 0);
		m_Button1.SetActive(true);
		m_Button2.SetActive(false);
		m_ShowAdButton.SetActive(false);
		m_ButtonClose.SetActive(false);

		m_CallbackButton1 = callbackButton1;
    }

    // ネットワークにアクセスしていることが環境、不具合などで到達できないとき
    public void ShowNetworkError(Action callbackOk = null)
    {
        m_TextButton1.text = MasterData.TextResources.GetByKey("COMMON_BUTTON_OK");
        m_TextButton1.font = ResourceManager.Instance.GetEnglishFont();

        // ネットワークが到達不能
        string message = MasterData.TextResources.GetByKey("NETWORK_NOTREACHABLE");
        // Delegates to the one-button overload, which pushes its own back-key handler and does the
        // layout; with a null callbackOk, pressing OK only closes the dialog.
        DialogManager.Instance.MessageDialogViewController.ShowOneButtonDialog(message, callbackOk);
    }

	public void OnClickButton1()
	{
		// Popping first undoes the handler pushed by the Show call. The callback runs after the
		// dialog is hidden, so it can open another dialog that pushes its own handler.
		GameSystem.Instance.PopBackKeyCallback();
		SoundManager.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		m_Dialog.Hide();
		if (m_CallbackButton1 == null)
		{
			return;
		}
		m_CallbackButton1();
	}

	public void OnClickButton2()
	{
		OnClickCloseButton();
	}

	public void OnClickCloseButton()
	{
		GameSystem.Instance.PopBackKeyCallback();
		SoundManager.Instance.PlaySE(SOUNDLIST.SE_2_CLICK_CLOSE, 0.5f);
		m_Dialog.Hide();
		if (m_CallbackButtonClose == null)
		{
			return;
		}
		m_CallbackButtonClose();
	}
	public void OnClickSimpleDialogOKButton()
	{
		GameSystem.Instance.PopBackKeyCallback();
		SoundManager.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		m_SimpleDialog.Hide();
		if (m_CallbackSimpleDialogButton == null)
		{
			return;
		}
		// Invoke is the same as a direct call; the null check above already covers a missing
		// callback.
		m_CallbackSimpleDialogButton.Invoke();
	}
}
