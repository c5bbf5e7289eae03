/*
 * Shows the stage number as three digits and remaining over maximum NPCs, each padded to two
 * digits, read from StageManager; the tutorial always shows 001.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageWaveViewController : MonoBehaviour
{
	[SerializeField] private Text m_StageText;
	[SerializeField] private Text m_LeftNpcCountText;

	public void Init()
	{
		UpdateWave();
		UpdateLeftNpcCount();
	}

	public void UpdateWave()
    {
        if (Singleton<GameSystem>.Instance.IsTutorial)
        {
            m_StageText.text = string.Format("{0:D3}", 1);
        }
        else
        {
            m_StageText.text = string.Format("{0:D3}", Singleton<StageManager>.Instance.GetCurrentTotalStageNum());
        }
	}

	public void UpdateLeftNpcCount()
	{
		// 5 left of 12 prints "05/12"; values above 99 print all their digits.
		m_LeftNpcCountText.text = string.Format("{0:D2}/{1:D2}", Singleton<StageManager>.Instance.GetLeftNpcCount(), Singleton<StageManager>.Instance.GetMaxNpcCount());
	}
}
