/*
 * Shows a looping finger hint that moves from the first gimic select object to map piece (3,3). It
 * appears only outside the tutorial, on stage 1, while no gimic has been used, and while the total
 * play count is below 6. Show starts a state machine that Update advances. It first waits, in
 * unscaled time, until the wait time has passed and no fast-forward message is shown, then sets
 * the path and loops the finger along it. Once the game record reports a gimic as used, the hint
 * hides itself and stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class UseGimicDescriptionViewController : MonoBehaviour
{
	public enum STATE
	{
		NONE,
		CHECK_INIT,
		CHECK_LOOP,
		MOVE_INIT,
		MOVE_LOOP,
	}

	[SerializeField]
	private GameObject m_FingerObject = null;

	private Vector3 m_StartPosition;
	private Vector3 m_EndPosition;
	private float m_Time;
	private float m_Ratio;
	private float m_WaitTime;
	private STATE m_State;

	public void Init()
	{
		Hide();
		ChangeState(STATE.NONE);
	}

	public void Show(bool isContinue)
	{
		if(Singleton<GameSystem>.Instance.IsTutorial)
		{
			return;
		}

		if(Singleton<StageManager>.Instance.GetStageNum() != 1)
		{
			return;
		}

		if(Singleton<GameSystem>.Instance.GetGameRecordData().IsUsedGimic())
		{
			return;
		}

		int totalPlayCount = Singleton<GameSystem>.Instance.GetUserRecordData().TotalPlayCount;
		if(totalPlayCount >= 6)
		{
			return;
		}

		// When isContinue is true, the elapsed m_Time is kept, so the 10-second wait resumes
		// rather than restarting.
		if(isContinue == false)
		{
			m_Time = 0;
			m_WaitTime = 10;
		}

		gameObject.SetActive(true);
		m_FingerObject.gameObject.SetActive(false);
		ChangeState(STATE.CHECK_INIT);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private void Update()
	{
		switch(m_State)
		{
			case STATE.CHECK_INIT:
			{
				ChangeState(STATE.CHECK_LOOP);
				break;
			}
			case STATE.CHECK_LOOP:
			{
				// Unscaled time keeps the wait counting whatever the time scale is.
				m_Time += Time.unscaledDeltaTime;
				if(m_Time < m_WaitTime)
				{
					break;
				}

				if(Singleton<ViewControllerManager>.Instance.FastForwardViewController.IsShowMessage())
				{
					break;
				}

				if(Singleton<GameSystem>.Instance.GetGameRecordData().IsUsedGimic())
				{
					ChangeState(STATE.NONE);
					Hide();
					return;
				}

				ChangeState(STATE.MOVE_INIT);
				break;
			}
			case STATE.MOVE_INIT:
			{
				m_Ratio = 0;
				// The offsets shift the finger off the exact anchor points of the select object
				// and the map piece.
				m_StartPosition = Singleton<ViewControllerManager>.Instance.GimicSelectViewController.GetPositionSelectObject(0) + new Vector3(1, -1, 0);
				m_EndPosition = Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPiecePositionForTutorial(new IntVector2(3, 3)) + new Vector3(1, -2, 0);
				m_FingerObject.transform.position = m_StartPosition;
				m_FingerObject.gameObject.SetActive(true);
				ChangeState(STATE.MOVE_LOOP);
				break;
			}
			case STATE.MOVE_LOOP:
			{
				if(Singleton<GameSystem>.Instance.IsPause())
				{
					break;
				}

				if(Singleton<GameSystem>.Instance.GetGameRecordData().IsUsedGimic())
				{
					ChangeState(STATE.NONE);
					Hide();
					return;
				}

				// Each unpaused frame adds 0.02 times the target frame ratio. With a ratio of 1,
				// one pass takes 50 frames, and then m_Ratio wraps to 0 and the motion repeats.
				m_Ratio += 0.01f * Singleton<GameSystem>.Instance.GetTargetFrameRatio() * 2;
				if(m_Ratio >= 1)
				{
					m_Ratio = 0;
				}

				// Easing x in and y out gives a curved path rather than a straight line.
				float x = Util.Lerp.EaseInQuad(m_Ratio, m_StartPosition.x, m_EndPosition.x);
				float y = Util.Lerp.EaseOutQuad(m_Ratio, m_StartPosition.y, m_EndPosition.y);

				m_FingerObject.transform.position = new Vector3(x, y, -0.01f);
				break;
			}
			default:
			{
				break;
			}
		}
	}

	private void ChangeState(STATE state)
	{
		m_State = state;
	}
}
