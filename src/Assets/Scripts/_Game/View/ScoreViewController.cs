/*
 * Keeps two scores: the real m_CurrentScore, which UpdateScore adds to and GetScore returns, and
 * the displayed m_ShowScore, which Update moves toward it in random steps. When the display
 * catches up outside the tutorial, Update sends the achievement, updates the user high score and
 * latches the new-record flag. It also stores the no-continue maximum if no continue was used.
 * SendScore ranks with the score minus the continue count.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreViewController : MonoBehaviour {

	[SerializeField]Text m_ParamText;
	[SerializeField]Text m_ScoreText;

	// スコア演出用
	int m_ShowScore;
	// スコアの実質値（加算される値）
	int m_CurrentScore;
    int m_MaxGetScore;

	/// <summary>
	/// D8 zero-pads to eight digits, so 1234 shows as 00001234.
	/// </summary>
	private readonly string SCORE_FORMAT = "{0:D8}";

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(){
		m_ShowScore = 0;
		m_CurrentScore = 0;
		m_MaxGetScore = Singleton<GameSystem>.Instance.GetUserRecordData().MaxScoreWithOutContinue;
		this.SetScore(0);
	}

	/// <summary>
	/// ゲームデータの読み込み初期化
	/// </summary>
	/// <param name="score">Score.</param>
	public void InitLoadGameData(int score){
		m_ShowScore = score;
		m_CurrentScore = score;
		m_MaxGetScore = Singleton<GameSystem>.Instance.GetUserRecordData().MaxScoreWithOutContinue;
		this.SetScore(m_CurrentScore);
	}

	void Update(){

		if( m_ShowScore == m_CurrentScore ){
			return;
		}

		// スコアが収束するように
		int diff = (m_CurrentScore - m_ShowScore) / 10;
		if( diff < 100 ){
			diff = 100;
		}

		// ランダムでスコアUP 悪ふざけです。
		m_ShowScore += UnityEngine.Random.Range(0, diff);

		// Overshoot is clamped. The next frame returns early, so the record block below runs once
		// per catch-up.
		if( m_ShowScore >= m_CurrentScore ){
			m_ShowScore = m_CurrentScore;

			if( !Singleton<GameSystem>.Instance.IsTutorial )
			{
				Singleton<GameCenterManager>.Instance.SendTotalGameScoreAchievement( m_CurrentScore );

                // ハイスコアチェック
				bool isNewRecord = Singleton<GameSystem>.Instance.GetUserRecordData().SetMaxScore( m_CurrentScore );
                // SetNewRecordScore ignores false once the flag is set, so a later smaller score
                // cannot clear it.
                Singleton<GameSystem>.Instance.GetGameRecordData().SetNewRecordScore( isNewRecord );

                if (Singleton<GameSystem>.Instance.IsContinue == false)
                {
                    Singleton<GameSystem>.Instance.GetUserRecordData().SetMaxScoreWithOutContinue(m_CurrentScore);
                }
			}

		}

		this.SetScore(m_ShowScore);
	}

	/// <summary>
	/// ラベルをセットする
	/// </summary>
	public void SetScore(int score){
		m_ScoreText.text = string.Format( SCORE_FORMAT, score );
	}

	/// <summary>
	/// スコアを更新する
	/// </summary>
	public void UpdateScore(int score){
		m_CurrentScore += score;
	}

	/// <summary>
	/// スコアを取得する
	/// 収束予定のスコアを取得する為、見た目のスコアではありません。
	/// </summary>
	public int GetScore(){
		return m_CurrentScore;
	}

	/// <summary>
	/// スコアを初期化する
	/// </summary>
	public void ResetScore( ){
		m_ShowScore = 0;
		m_CurrentScore = 0;
		this.SetScore(m_CurrentScore);
	}

	/// <summary>
	/// スコアの座標を取得する
	/// </summary>
	public Vector3 GetScorePosition(){
		return m_ParamText.transform.position;
	}

	/// <summary>
    /// スコアを送信します（コンティニュー数を差し引く）
    /// </summary>
    public void SendScore()
    {
		if( Singleton<GameSystem>.Instance.IsTutorial == false){
			int continueCount = Singleton<GameSystem>.Instance.GetGameRecordData().GetContinueTotalCount();
			// Continues are capped at 99, so a score of 5000 with 150 continues sends 4901.
			if (continueCount >= 100)
			{
				continueCount = 99;
			}

			int score = m_CurrentScore - continueCount;
			Debug.Log (string.Format ("pre max score:{0}", m_MaxGetScore));
            Debug.Log(string.Format("now score:{0}", score));

			// 現在の記録とスコアを比較
			if (m_MaxGetScore < score){
				m_MaxGetScore = score;
			}

			if( m_MaxGetScore < 0 ){
                m_MaxGetScore = 0;
            }

			// ランキング再送信
			Singleton<GameCenterManager>.Instance.SendScore(m_MaxGetScore);
		}
    }

}
