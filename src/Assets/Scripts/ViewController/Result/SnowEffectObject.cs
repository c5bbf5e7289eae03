/*
 * Animates one falling snow flake in a loop. StartAnimation parks the flake at (-2000, -2000) and
 * enters STAY_INIT. Update then waits a random delay, picks a random path from above the view to
 * below it, and moves the flake along it while spinning. When the fall ends it calls
 * StartAnimation again, so the flake repeats until deactivated.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnowEffectObject : MonoBehaviour
{
	public enum STATE
	{
		NONE,
		STAY_INIT,
		STAY_LOOP,
		FALL_INIT,
		FALL_LOOP,
	}

	/// <summary>
	/// This starts at NONE, so Update does nothing until StartAnimation is called.
	/// </summary>
	private STATE m_State;

	private float m_Ratio;
	private float m_Speed;
	private Vector3 m_StartPosition;
	private Vector3 m_EndPosition;
	private float m_StayTime;

	public void Init()
	{
		gameObject.SetActive(false);
	}

	public void StartAnimation()
	{
		transform.localPosition = new Vector3(-2000, -2000, 0);
		gameObject.SetActive(true);
		ChangeState(STATE.STAY_INIT);
	}

	private void Update()
	{
		switch(m_State)
		{
			case STATE.STAY_INIT:
			{
				m_Ratio = 0;
				// The delay of 0 to 0.2 seconds staggers flakes that start together.
				m_StayTime = Random.Range(0.0f, 0.2f);
				ChangeState(STATE.STAY_LOOP);
				break;
			}
			case STATE.STAY_LOOP:
			{
				m_Ratio += Time.deltaTime;
				if(m_Ratio >= m_StayTime)
				{
					ChangeState(STATE.FALL_INIT);
				}
				break;
			}
			case STATE.FALL_INIT:
			{
				m_Ratio = 0;
				// At a speed of 1 to 3, one fall takes between 1/3 and 1 second.
				m_Speed = Random.Range(1.0f, 3.0f);

				float startX = Random.Range(-1200.0f, 1200.0f);
				float startY = Random.Range(500.0f, 800.0f);
				m_StartPosition = new Vector3(startX, startY, 0);

				float endX = Random.Range(-1200.0f, 1200.0f);
				float endY = Random.Range(-800.0f, -1000.0f);
				m_EndPosition = new Vector3(endX, endY, 0);

				ChangeState(STATE.FALL_LOOP);
				break;
			}
			case STATE.FALL_LOOP:
			{
				m_Ratio += Time.deltaTime * m_Speed;
				if(m_Ratio >= 1)
				{
					m_Ratio = 1;
					// This restarts the cycle, but the lerp below still runs this frame with ratio
					// 1. The flake therefore ends up at its end position, not the parked one,
					// during the next stay.
					StartAnimation();
				}

				transform.localPosition = Util.Lerp.Linear(m_Ratio, m_StartPosition, m_EndPosition);
				// This rotates 20 degrees per frame, so the spin speed depends on the frame rate.
				transform.Rotate(0, 0, 20);
				break;
			}
		}
	}

	private void ChangeState(STATE state)
	{
		m_State = state;
	}
}
