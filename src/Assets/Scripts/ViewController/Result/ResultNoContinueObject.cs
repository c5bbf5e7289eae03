/*
 * Animates the text in m_Image, which is a Text, from Update states. Init hides the text, the
 * effect object and this object. StartAnimation shows only this object, and SHOW_INIT shows the
 * text. The text slides from x = 1000 to the local origin with back easing. When the slide ends,
 * the effect object turns on and the text color then alternates forever between the two COLOR_LIST
 * entries. IsFinished reports true from that point on.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultNoContinueObject : MonoBehaviour {

	public enum STATE{
		NONE,
		SHOW_INIT,
		SHOW_LOOP,
		PINGPONG_INIT,
		PINGPONG_LOOP,
	}

	[SerializeField] Text m_Image;

	[SerializeField] GameObject m_EffectObject;

	private readonly Vector3 START_POSITION = new Vector3 (1000f, 0.0f, 0.0f );

	private Transform m_CacheTransform;
	private STATE m_State;
	private float m_Ratio;

	private Color[] COLOR_LIST = {new Color( 1.0f, 200f/255f, 45f/255f, 1.0f),Color.white};

	public void Init(){
		m_Ratio = 0.0f;
		m_CacheTransform = m_Image.transform;
		m_Image.gameObject.SetActive (false);
		m_EffectObject.SetActive (false);
		gameObject.SetActive (false);
		ChangeState (STATE.NONE);
	}

	/// <summary>
	/// 大きくしてるよ～
	/// </summary>
	public void StartAnimation(){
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
				m_CacheTransform.localPosition = START_POSITION;
				m_Image.gameObject.SetActive(true);
				ChangeState(STATE.SHOW_LOOP);
			}
			break;
		case STATE.SHOW_LOOP:
			{
				// The factor of two makes the slide take about half a second of smoothed time.
				m_Ratio += Time.smoothDeltaTime * 2.0f ;
				if (m_Ratio >= 1.0f) {
					m_Ratio = 1.0f;
					m_EffectObject.SetActive(true);
					ChangeState(STATE.PINGPONG_INIT);
				}

				m_CacheTransform.localPosition = Util.Lerp.EaseOutBack (m_Ratio, START_POSITION, Vector3.zero);
			}
			break;
		case STATE.PINGPONG_INIT:
			{
				m_Ratio = 0.0f;
				ChangeState(STATE.PINGPONG_LOOP);
			}
			break;
		case STATE.PINGPONG_LOOP:
			{
				m_Ratio += Singleton<GameSystem>.Instance.GetAnimationFrameRate() ;
				// The index is taken before the reset, so a ratio of 1.4 picks white, and reaching
				// 2.1 picks entry 0 and then restarts at zero.
				int index = (int)m_Ratio % 2;
				if( m_Ratio >= 2.0f ){
					m_Ratio = 0.0f;
				}
				m_Image.color = COLOR_LIST[index];
			}
			break;
		}

	}

	private void ChangeState(STATE state){
		m_State = state;
	}

}
