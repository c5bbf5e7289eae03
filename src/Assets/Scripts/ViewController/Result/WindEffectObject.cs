/*
 * Moves a wind image repeatedly between two local positions. StartAnimation stores the endpoints,
 * resets this object to the origin and picks a random speed. Update lerps the image's own
 * transform, not this object's, and restarts with the same endpoints when each pass ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindEffectObject : MonoBehaviour
{
	public enum STATE
	{
		NONE,
		MOVE_INIT,
		MOVE_LOOP,
	}

	[SerializeField]
	private Image m_WindImage = null;

	/// <summary>
	/// This starts at NONE, so nothing moves until StartAnimation is called.
	/// </summary>
	private STATE m_State;

	private float m_Ratio;
	private float m_Speed;
	private Vector3 m_StartPosition;
	private Vector3 m_EndPosition;

	public void Init()
	{
		gameObject.SetActive(false);
	}

	public void StartAnimation(Vector3 startPos, Vector3 endPos)
	{
		m_StartPosition = startPos;
		m_EndPosition = endPos;
		gameObject.SetActive(true);
		transform.localPosition = Vector3.zero;
		// A speed of 2 to 3 makes each pass take 1/3 to 1/2 second. A new speed is drawn on every
		// restart.
		m_Speed = Random.Range(2.0f, 3.0f);
		ChangeState(STATE.MOVE_INIT);
	}

	private void ChangeState(STATE state)
	{
		m_State = state;
	}

	private void Update()
	{
		switch(m_State)
		{
			case STATE.MOVE_INIT:
			{
				// The ratio is reset one frame after StartAnimation, so the image does not move on
				// that first frame.
				m_Ratio = 0;
				ChangeState(STATE.MOVE_LOOP);
				break;
			}
			case STATE.MOVE_LOOP:
			{
				m_Ratio += Time.deltaTime * m_Speed;
				if(m_Ratio >= 1)
				{
					m_Ratio = 1;
					StartAnimation(m_StartPosition, m_EndPosition);
				}

				m_WindImage.transform.localPosition = Util.Lerp.Linear(m_Ratio, m_StartPosition, m_EndPosition);
				break;
			}
		}
	}
}
