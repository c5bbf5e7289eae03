/*
 * Drives a heart's scale animation from Update through a small state machine. Init caches the
 * transform, hides the object and must run before StartAnimation. StartAnimation stores the
 * from/to scales, shrinks the object to near zero and shows it. The show phase then grows it with
 * elastic easing over about one second of smoothed time, and the object then pulses forever
 * between m_To and m_To + 0.3. IsFinished turns true once pulsing starts and stays true, because
 * the loop never leaves that state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultHeartObject : MonoBehaviour {

	public enum STATE{
		NONE,
		SHOW_INIT,
		SHOW_LOOP,
		PINGPONG_INIT,
		PINGPONG_LOOP,
	}

	private Transform m_CacheTransform;
	private STATE m_State;
	private float m_Ratio;
	private float m_From;
	private float m_To;

	public void Init(){
		m_Ratio = 0.0f;
		m_CacheTransform = transform;
		gameObject.SetActive (false);
		ChangeState (STATE.NONE);
	}

	/// <summary>
	/// 大きくしてるよ～
	/// </summary>
	public void StartAnimation( float from, float to ){
		m_From = from;
		m_To = to;
		m_CacheTransform.localScale = Vector3.one * 0.001f;
		gameObject.SetActive (true);
		ChangeState(STATE.SHOW_INIT);
	}

	public bool IsFinished(){
		return m_State == STATE.PINGPONG_LOOP;
	}

	// Update is called once per frame
	void Update () {

		switch (m_State) {
		case STATE.SHOW_INIT:
			{
				m_Ratio = 0.0f;
				ChangeState(STATE.SHOW_LOOP);
			}
			break;
		case STATE.SHOW_LOOP:
			{
				m_Ratio += Time.smoothDeltaTime ;
				if (m_Ratio >= 1.0f) {
					m_Ratio = 1.0f;
					ChangeState(STATE.PINGPONG_INIT);
				}
				// The easing starts from half of m_From, not from m_From itself.
				m_CacheTransform.localScale = Vector3.one * Util.Lerp.EaseOutElastic(m_Ratio,m_From * 0.5f,m_To);
			}
			break;
		case STATE.PINGPONG_INIT:
			{
				m_Ratio = 0.0f;
				m_CacheTransform.localScale = Vector3.one * m_To;
				ChangeState(STATE.PINGPONG_LOOP);
			}
			break;
		case STATE.PINGPONG_LOOP:
			{
				m_Ratio += Time.smoothDeltaTime ;
				if (m_Ratio >= 1.0f) {
					m_Ratio = 0.0f;
				}

				// 0度から180度まで
				float degree = Util.Lerp.Linear(m_Ratio, 0.0f, 180.0f);
				float rad = Mathf.Deg2Rad * degree;
				float swing = Mathf.Sin (rad);

				m_CacheTransform.localScale = Vector3.one * Util.Lerp.Linear(swing,m_To,m_To + 0.3f);
			}
			break;
		}

	}

	private void ChangeState(STATE state){
		m_State = state;
	}

}
