/*
 * Shows the result rank as a stamp animation. Init reads the current score once, turns it into a
 * rank from 1 to 6 and puts the matching sprite on both images, so later score changes do not
 * alter it. StartAnimation then lets Update fly the rank image from (-600, -500) to the centre.
 * During the flight the scale eases from 5 to 1.5 over half a second, and the stamp sound plays
 * when it lands. After that the effect copy fades out while it grows from 1.5 to 1.8 over a third
 * of a second, and the state ends in FINISH.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultRankObject : MonoBehaviour {

	public enum STATE{
		NONE,
		SHOW_RANK_INIT,
		SHOW_RANK_LOOP,
		SHOW_RANK_EFFECT_INIT,
		SHOW_RANK_EFFECT_LOOP,
		FINISH
	}

	[SerializeField] private Sprite[] m_RankSprites;

	[SerializeField] private Image m_RankImage;
	[SerializeField] private Image m_RankEffectImage;

	private STATE m_State;
	private float m_Ratio;
	private int m_Rank;

	public void Init(){
		m_Rank = 0;
		m_Ratio = 0.0f;
		gameObject.SetActive (false);

		int score = Singleton<ViewControllerManager>.Instance.ScoreViewController.GetScore();
		SetRankImage(score);
		m_RankImage.gameObject.SetActive (false);
		m_RankEffectImage.gameObject.SetActive (false);

		ChangeState (STATE.NONE);
	}

	public void StartAnimation(){
		gameObject.SetActive (true);
		ChangeState (STATE.SHOW_RANK_INIT);
	}

	public int GetRank(){
		return m_Rank;
	}

	void SetRankImage(int score){
		
		// The thresholds are checked from rank 6 downward and the first one met wins; if none is
		// met the rank stays 1. For example, a score that reaches the rank 3 minimum but not the
		// rank 4 one gives rank 3 and sprite index 2, so m_RankSprites needs six entries.
		m_Rank = 1;
		if ( score >= MasterData.GameDefines.GetByKey("KEY_RESULT_RANK_6_SCORE_MIN") ) {
			m_Rank = 6;
		}else if( score >= MasterData.GameDefines.GetByKey("KEY_RESULT_RANK_5_SCORE_MIN") ) {
			m_Rank = 5;
		}else if( score >= MasterData.GameDefines.GetByKey("KEY_RESULT_RANK_4_SCORE_MIN") ) {
			m_Rank = 4;
		}else if( score >= MasterData.GameDefines.GetByKey("KEY_RESULT_RANK_3_SCORE_MIN") ) {
			m_Rank = 3;
		}else if( score >= MasterData.GameDefines.GetByKey("KEY_RESULT_RANK_2_SCORE_MIN") ) {
			m_Rank = 2;
		}


		m_RankImage.sprite = m_RankSprites [m_Rank-1];
		m_RankEffectImage.sprite = m_RankSprites [m_Rank-1];
	}

	void Update () {
		switch (m_State) {
		case STATE.SHOW_RANK_INIT:
			{
				m_Ratio = 0.0f;
				m_RankImage.transform.localPosition = new Vector3( -600.0f, -500.0f, 0.0f );
				m_RankImage.gameObject.SetActive(true);
				ChangeState(STATE.SHOW_RANK_LOOP);
			}
			break;
		case STATE.SHOW_RANK_LOOP:
			{
				// This phase uses unsmoothed deltaTime, and the doubling makes the flight last
				// about half a second.
				m_Ratio += Time.deltaTime * 2f ;
				if (m_Ratio >= 1.0f) {
					m_Ratio = 1.0f;
					Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_45_STAMP, 0.5f );
					ChangeState(STATE.SHOW_RANK_EFFECT_INIT);
				}
				m_RankImage.transform.localScale = Vector3.one * Util.Lerp.EaseInBack (m_Ratio, 5f, 1.5f);
				m_RankImage.transform.localPosition = Util.Lerp.EaseOutQnt (m_Ratio, new Vector3(-600f,-500.0f,0.0f), Vector3.zero);
			}
			break;
		case STATE.SHOW_RANK_EFFECT_INIT:
			{
				m_Ratio = 0.0f;
				m_RankEffectImage.color = Color.white;
				m_RankEffectImage.gameObject.SetActive(true);
				ChangeState(STATE.SHOW_RANK_EFFECT_LOOP);
			}
			break;
		case STATE.SHOW_RANK_EFFECT_LOOP:
			{
				m_Ratio += Time.deltaTime * 3.0f ;
				if (m_Ratio >= 1.0f) {
					m_Ratio = 1.0f;
					ChangeState(STATE.FINISH);
				}
				Color tempColor = m_RankEffectImage.color;
				// The alpha goes linearly from 1 to 0 as the ratio runs from 0 to 1.
				tempColor.a = Util.Lerp.Linear (m_Ratio, 1.0f, 0.0f);
				m_RankEffectImage.color = tempColor;

				m_RankEffectImage.transform.localScale = Vector3.one * Util.Lerp.Linear (m_Ratio, 1.5f, 1.8f);

			}
			break;
		}
	}

	public bool IsShowFinished(){
		// This returns true in every state except the two flight states, NONE included.
		return m_State != STATE.SHOW_RANK_INIT && m_State != STATE.SHOW_RANK_LOOP ;
	}

	public bool IsFinished(){
		return m_State == STATE.FINISH;
	}

	private void ChangeState(STATE state){
		m_State = state;
	}

}
