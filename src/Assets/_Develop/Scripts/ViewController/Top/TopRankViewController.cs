/*
 * Shows the player's ranking with an arrow comparing it to the ranking saved from the previous
 * call. SetRank reads the stored ranking, then saves the new one at once, so each call compares
 * against the one before it. A lower number is a better rank. The view is active only while the
 * rank is above zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopRankViewController : MonoBehaviour
{
	[SerializeField]
	private Text m_RankText;

	private int 					m_Rank;
	private int						m_PrevRank;

	/// <summary>
	/// Rich-text templates for the up, same and down cases. {0} is replaced by the new rank.
	/// </summary>
	private readonly string RANK_UP_FORMAT = "RANKING\n" +
		"<color=#002BFFFF>↑</color>" +
		"<color=white>{0}</color>";
	private readonly string RANK_SAME_FORMAT = "RANKING\n" +
		"<color=#707070FF></color>" +
		"<color=white>{0}</color>";
	private readonly string RANK_DOWN_FORMAT = "RANKING\n" +
		"<color=#FF0000FF>↓</color>" +
		"<color=white>{0}</color>";
	
	/// <summary>
	/// m_Rank stays 0 until SetRank runs, so calling Init first keeps the view hidden.
	/// </summary>
	public void Init()
	{
		this.gameObject.SetActive(m_Rank > 0);
	}

	public void SetRank(int rank)
	{
		
		// The previous ranking must be read before it is overwritten and saved below, or the
		// comparison would always match.
		m_PrevRank = Singleton<GameSystem>.Instance.GetUserData().Ranking;
		m_Rank = rank;

		// 이전 랭킹 갱신.
		Singleton<GameSystem>.Instance.GetUserData().Ranking = rank;
		Singleton<GameSystem>.Instance.SaveUserData();

		if (m_PrevRank != 0)
		{
			// 순위가 높아졌음.
			if (m_PrevRank > m_Rank)
			{
				m_RankText.text = string.Format(RANK_UP_FORMAT, rank);
			}
			// 같음.
			else if (m_PrevRank == m_Rank)
			{
				m_RankText.text = string.Format(RANK_SAME_FORMAT, rank);
			}
			// 순위가 낮아짐.
			else
			{
				m_RankText.text = string.Format(RANK_DOWN_FORMAT, rank);
			}
		}
		else
		{
			// A stored ranking of 0 means no earlier ranking, so the neutral format is used.
			m_RankText.text = string.Format(RANK_SAME_FORMAT, rank);
		}
		this.gameObject.SetActive(m_Rank > 0);
	}
}
