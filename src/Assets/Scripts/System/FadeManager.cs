/*
 * Fades a full-screen UI Image in and out by driving its alpha from Update, then calls an optional
 * callback once the fade ends. A fade-in runs alpha from 1 to 0 and then disables the image. A
 * fade-out runs alpha from 0 to 1 and leaves the image enabled, so it keeps covering the screen. A
 * zero duration applies the end alpha at once and calls the callback before the method returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeManager : Singleton<FadeManager>
{
	private const int FADE_NONE = 1;
	private const int FADE_IN = 2;
	private const int FADE_OUT = 3;

	[SerializeField]
	private Image m_Image = null;

	private System.Action m_Callback;

	private int m_State;
	private Color m_Color;
	private float m_Ratio;
	private float m_Duration;

	public void Init()
	{
		ChangeState(FADE_NONE);
		m_Image.enabled = false;
	}

	/// <summary>
	/// This stays true after a finished fade-out, because only a fade-in or Init disables the
	/// image.
	/// </summary>
	public bool IsFade()
	{
		return m_Image.enabled;
	}

	public void FadeIn(float duration, System.Action callback)
	{
		m_Image.enabled = true;
		m_Ratio = 0;
		m_Duration = duration;
		m_Callback = callback;
		ChangeState(FADE_IN);

		if(duration == 0)
		{
			m_Color = m_Image.color;
			m_Color.a = 0;
			m_Image.color = m_Color;

			ChangeState(FADE_NONE);
			m_Image.enabled = false;

			if(m_Callback != null)
			{
				m_Callback();
			}
		}
	}

	public void FadeOut(float duration, System.Action callback)
	{
		m_Image.enabled = true;
		m_Ratio = 0;
		m_Duration = duration;
		m_Callback = callback;
		ChangeState(FADE_OUT);

		if(duration == 0)
		{
			m_Color = m_Image.color;
			m_Color.a = 1;
			m_Image.color = m_Color;

			ChangeState(FADE_NONE);

			if(m_Callback != null)
			{
				m_Callback();
			}
		}
	}

	/// <summary>
	/// Unlike FadeOut, m_Ratio is not reset, so the fade resumes from its current progress. A
	/// stored non-zero duration replaces the argument.
	/// </summary>
	public void FadeOutContinue(float duration, System.Action callback)
	{
		if(m_Duration != 0)
		{
			duration = m_Duration;
		}

		m_Image.enabled = true;
		m_Duration = duration;
		m_Callback = callback;
		ChangeState(FADE_OUT);

		if(duration == 0)
		{
			m_Color = m_Image.color;
			m_Color.a = 1;
			m_Image.color = m_Color;

			ChangeState(FADE_NONE);

			if(m_Callback != null)
			{
				m_Callback();
			}
		}
	}

	private void Update()
	{
		switch(m_State)
		{
			case FADE_IN:
			{
				// The ratio grows by the frame time over the duration. For example, a 0.5 s fade
				// at 1/60 s frames adds about 0.033 per frame and ends after about 30 frames.
				m_Ratio += Time.deltaTime / m_Duration;
				m_Color = m_Image.color;
				m_Color.a = Util.Lerp.Linear(m_Ratio, 1, 0);
				m_Image.color = m_Color;
				if(m_Ratio >= 1)
				{
					m_Image.enabled = false;
					m_Ratio = 1;
					// The state is cleared before the callback runs, so a callback that starts a
					// new fade keeps its new state.
					ChangeState(FADE_NONE);
					if(m_Callback != null)
					{
						m_Callback();
					}
				}
				break;
			}
			case FADE_OUT:
			{
				m_Ratio += Time.deltaTime / m_Duration;
				m_Color = m_Image.color;
				m_Color.a = Util.Lerp.Linear(m_Ratio, 0, 1);
				m_Image.color = m_Color;
				if(m_Ratio >= 1)
				{
					m_Ratio = 1;
					ChangeState(FADE_NONE);
					if(m_Callback != null)
					{
						m_Callback();
					}
				}
				break;
			}
		}
	}

	private void ChangeState(int state)
	{
		m_State = state;
	}

	public void SetRaycastTarget(bool enable)
	{
		m_Image.raycastTarget = enable;
	}
}
