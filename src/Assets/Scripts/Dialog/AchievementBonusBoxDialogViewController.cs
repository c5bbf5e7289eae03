/*
 * Shows an achievement reward dialog. Show fills the title, description and message from
 * TextResources, pushes a back-key handler and stores the OK callback. Pressing OK or the back key
 * runs OnClickOkButton, which plays a click sound, hides the dialog while popping that handler,
 * and then invokes the stored callback if one was given.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AchievementBonusBoxDialogViewController : MonoBehaviour
{
	[SerializeField] DialogComponent m_Dialog;     // 表示に使用してるComponent
	[SerializeField] Text m_TitleText;
	[SerializeField] Text m_DescriptionText;
	[SerializeField] Text m_MessageText;

	Action m_CallbackOkButton;

	public void Show(UserBonusData bonusData, Action callback)
	{
		GameSystem.Instance.PushBackKeyCallback(() => {
			OnClickOkButton();
		});
		m_CallbackOkButton = callback;

		m_TitleText.text = MasterData.TextResources.GetByKey("ACHIEVEMENT_GET_DIALOG_TITLE");
		m_TitleText.font = ResourceManager.Instance.GetFont();
		// The description key is built from the achievement id, so id 7 gives
		// ACHIEVEMENT_DESCRIPTION_ID_7; a key missing from the table shows its own text instead.
		string key = string.Format("ACHIEVEMENT_DESCRIPTION_ID_{0}", bonusData.AchievementId);
		m_DescriptionText.text = MasterData.TextResources.GetByKey(key);
		m_DescriptionText.font = ResourceManager.Instance.GetFont();
		// Reward type 1 formats Count into the jewel message; any other type shows the unlock
		// message with no amount.
		if (bonusData.RewardTypeId == 1)
		{
			m_MessageText.text = string.Format(MasterData.TextResources.GetByKey("ACHIEVEMENT_GET_DIALOG_MESSAGE_JEWEL"), bonusData.Count);
		}
		else
		{
			m_MessageText.text = MasterData.TextResources.GetByKey("ACHIEVEMENT_GET_DIALOG_MESSAGE_UNLOCK");
		}
		m_MessageText.font = ResourceManager.Instance.GetFont();

		m_Dialog.Show(null);
	}

	/// <summary>
	/// 強制非表示
	/// </summary>
	public void Hide()
	{
		// Pops the back-key handler pushed in Show, so one Show paired with one Hide keeps that
		// stack balanced.
		GameSystem.Instance.PopBackKeyCallback();
		m_Dialog.Hide();
	}

	/// <summary>
	/// 表示されてるかどうか
	/// </summary>
	public bool IsShow()
	{
		return this.gameObject.activeSelf;
	}

	public void OnClickOkButton()
	{
		SoundManager.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		Hide();
		if (m_CallbackOkButton == null)
		{
			return;
		}
		m_CallbackOkButton();
	}
}
