/*
 * Shows the stage selection dialog as a scrolling list built from the stage master table and
 * charges jewels when a stage is picked. Show registers a back-key handler, loads the stage data
 * once, builds the list the first time and only refreshes it afterwards, then opens the dialog.
 * Once items are set up, OnUpdateItem binds each pooled row to a stage record. A click either pays
 * the cost and passes the stage id to the Show callback, or closes the dialog and shows a
 * not-enough-jewel message.
 */
using FancyScrollView;
using MasterData;
using System;
using UnityEngine;
using UnityEngine.UI;

public class StageSelectDialogViewController : MonoBehaviour, IInfiniteScrollSetup
{
	[SerializeField] private DialogComponent m_Dialog;
	[SerializeField] private InfiniteScroll m_InfiniteScroll;
	[SerializeField] private ScrollRect m_ScrollRect;
	[SerializeField] private Text m_TitleText;

	private Action<int> m_CallbackStartStage;
	private MasterData.StageData[] m_StageDatas;
	private bool m_IsCreateList;
	
	public void Show(Action<int> callback)
	{
		Singleton<GameSystem>.Instance.PushBackKeyCallback( () =>
		{
			OnClickCloseButton();
		});
		m_CallbackStartStage = callback;

		if (m_StageDatas == null)
		{
			m_StageDatas = MasterData.ManagerBase<MasterData.Stages, MasterData.StageData>.ToArray();
		}

		if (m_IsCreateList)
		{
			// The count given is one less than the number of stage records, so 10 records give 9
			// rows.
			m_InfiniteScroll.UpdateList(this, m_StageDatas.Length - 1);
		}
		else
		{
			m_InfiniteScroll.InitForLimited(this, m_ScrollRect, m_StageDatas.Length - 1);
			m_IsCreateList = true;
		}

		m_TitleText.text = TextResources.GetByKey("STAGE_SELECT_TITLE");

		m_Dialog.Show(null);
	}

	public void Hide()
	{
		m_Dialog.Hide();
	}

	public void OnPostSetupItems()
	{
		m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
	}

	public void OnUpdateItem(int itemCount, GameObject obj)
	{
		// Indices outside 0 to Length-2 hide the pooled row instead of binding it, matching the
		// count given to the scroll.
		if (itemCount < 0 || itemCount >= m_StageDatas.Length - 1)
		{
			obj.SetActive(false);
			return;
		}
		obj.SetActive(true);

		StageSelectItemObject stageSelectItemObject = obj.GetComponent<StageSelectItemObject>();
		stageSelectItemObject.Init(m_StageDatas[itemCount], CallbackClickItem);
	}
	
	public void OnClickCloseButton()
	{
		// Removes the back-key handler pushed in Show.
		Singleton<GameSystem>.Instance.PopBackKeyCallback();
		
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_2_CLICK_CLOSE, 0.5f);
		Hide();
	}

	private void CallbackClickItem(int stageId)
	{
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		// The cost is computed again at click time, so the check uses the current jewel total, not
		// the one seen when the row was bound.
		int jewel = Singleton<GameSystem>.Instance.CalcGameStartByStageId(stageId);
		if (Singleton<GameSystem>.Instance.IsEnoughJewel(jewel))
		{
			Singleton<GameSystem>.Instance.PopBackKeyCallback();
			Hide();
			
			Singleton<GameSystem>.Instance.UseJewel(jewel);
			m_CallbackStartStage(stageId);
		}
		else
		{
			Hide();
			string text = TextResources.GetByKey("NOT_ENOUGH_JEWEL");
			Singleton<DialogManager>.Instance.MessageDialogViewController.ShowOneButtonDialog(text, null, null);
		}
    }
}
