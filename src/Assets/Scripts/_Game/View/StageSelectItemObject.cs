/*
 * One row of the stage list: Init shows the stage name and jewel cost and covers the row with a
 * disable image when the player can't afford it.
 */
using MasterData;
using System;
using UnityEngine;
using UnityEngine.UI;

public class StageSelectItemObject : MonoBehaviour
{
	[SerializeField] private Image m_DisableImage;
	[SerializeField] private Text m_JewelCount;
	[SerializeField] private Text m_Title;

	private Action<int> m_Callback;
	private int m_StageId;

	public void Init(MasterData.StageData stageData, Action<int> callback)
	{
		m_Callback = callback;
		m_StageId = stageData.id;
		m_Title.text = String.Format(TextResources.GetByKey("STAGE_SELECT_NAME"), m_StageId);

		int jewel = Singleton<GameSystem>.Instance.CalcGameStartByStageId(stageData.id);
		m_JewelCount.text = jewel.ToString();
		m_DisableImage.gameObject.SetActive( !Singleton<GameSystem>.Instance.IsEnoughJewel(jewel) );
	}
	
	public void OnClickItem()
	{
		// The disable image doubles as the affordability check, so the decision is the one made in
		// Init, not a fresh one.
		if (m_DisableImage.gameObject.activeSelf)
		{
			return;
		}

		if (m_Callback != null)
		{
			m_Callback(m_StageId);
		}
	}
}
