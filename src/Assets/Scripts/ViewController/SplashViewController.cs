/*
 * Shows the splash logos, driven by Update and by fade-completion callbacks. Init hides the first
 * logo at zero alpha and shows the second. StartAction fades in instantly, then the second logo
 * holds for two seconds. A half-second fade-out then clears both textures and sets FINISH, which
 * IsFinished reports. A tap jumps ahead to that fade-out.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SplashViewController : MonoBehaviour, IPointerDownHandler, IEventSystemHandler
{
	public enum STATE
	{
		NONE,
		JALVANIX_LOGO_FADE_IN_INIT,
		JALVANIX_LOGO_FADE_IN_LOOP,
		JALVANIX_LOGO_SHOW_INIT,
		JALVANIX_LOGO_SHOW_LOOP,
		JALVANIX_LOGO_FADE_OUT_INIT,
		JALVANIX_LOGO_FADE_OUT_LOOP,
		TELRENOR_LOGO_FADE_IN_INIT,
		TELRENOR_LOGO_FADE_IN_LOOP,
		TELRENOR_LOGO_SHOW_INIT,
		TELRENOR_LOGO_SHOW_LOOP,
		TELRENOR_LOGO_FADE_OUT_INIT,
		TELRENOR_LOGO_FADE_OUT_LOOP,
		FINISH
	}

	[SerializeField]
	private RawImage m_JalvanixLogo;

	[SerializeField]
	private RawImage m_TelreNorLogo;

	private SplashViewController.STATE m_State;

	private float m_ElapseTime;

	private float m_FadeRatio;

	private Color m_Color;

	public void Init()
	{
		this.ChangeState(SplashViewController.STATE.NONE);
		// Copies the color so only alpha changes; the first logo starts fully transparent.
		this.m_Color = this.m_JalvanixLogo.color;
		this.m_Color.a = 0f;
		this.m_JalvanixLogo.color = this.m_Color;
		this.m_JalvanixLogo.gameObject.SetActive(false);
		this.m_TelreNorLogo.gameObject.SetActive(true);
	}

	public void SetActiveView(bool active)
	{
		base.gameObject.SetActive(active);
	}

	public void StartAction()
	{
		// A zero-length fade-in. The state is set only in its callback, so Update stays idle in
		// NONE until then.
		Singleton<FadeManager>.Instance.FadeIn(0f, delegate
		{
			this.ChangeState(SplashViewController.STATE.TELRENOR_LOGO_SHOW_INIT);
		});
	}

	public bool IsFinished()
	{
		return this.m_State == SplashViewController.STATE.FINISH;
	}

	private void Update()
	{
		switch (this.m_State)
		{
		// Turns off raycasts on the fade layer during the logo sequence; the final fade-out
		// callback turns them back on.
		case SplashViewController.STATE.JALVANIX_LOGO_FADE_IN_INIT:
			this.m_FadeRatio = 0f;
			Singleton<FadeManager>.Instance.SetRaycastTarget(false);
			this.ChangeState(SplashViewController.STATE.JALVANIX_LOGO_FADE_IN_LOOP);
			break;
		case SplashViewController.STATE.JALVANIX_LOGO_FADE_IN_LOOP:
			// Alpha rises linearly with elapsed seconds, so the fade-in takes one second, clamped
			// at 1.
			this.m_FadeRatio += Time.deltaTime;
			if (this.m_FadeRatio >= 1f)
			{
				this.m_FadeRatio = 1f;
				this.ChangeState(SplashViewController.STATE.JALVANIX_LOGO_SHOW_INIT);
			}
			this.m_Color = this.m_JalvanixLogo.color;
			this.m_Color.a = Util.Lerp.Linear(this.m_FadeRatio, 0f, 1f);
			this.m_JalvanixLogo.color = this.m_Color;
			break;
		case SplashViewController.STATE.JALVANIX_LOGO_SHOW_INIT:
			this.m_ElapseTime = 0f;
			this.ChangeState(SplashViewController.STATE.JALVANIX_LOGO_SHOW_LOOP);
			break;
		case SplashViewController.STATE.JALVANIX_LOGO_SHOW_LOOP:
			this.m_ElapseTime += Time.deltaTime;
			if (this.m_ElapseTime >= 2f)
			{
				this.ChangeState(SplashViewController.STATE.JALVANIX_LOGO_FADE_OUT_INIT);
			}
			break;
		case SplashViewController.STATE.JALVANIX_LOGO_FADE_OUT_INIT:
			// The _LOOP state has no case and just waits. The fade callback swaps to the second
			// logo and starts its fade-in.
			Singleton<FadeManager>.Instance.FadeOut(0.5f, delegate
			{
				this.m_JalvanixLogo.gameObject.SetActive(false);
				this.m_TelreNorLogo.gameObject.SetActive(true);
				this.ChangeState(SplashViewController.STATE.TELRENOR_LOGO_FADE_IN_INIT);
			});
			this.ChangeState(SplashViewController.STATE.JALVANIX_LOGO_FADE_OUT_LOOP);
			break;
		case SplashViewController.STATE.TELRENOR_LOGO_FADE_IN_INIT:
			Singleton<FadeManager>.Instance.FadeIn(0.5f, delegate
			{
				this.ChangeState(SplashViewController.STATE.TELRENOR_LOGO_SHOW_INIT);
			});
			this.ChangeState(SplashViewController.STATE.TELRENOR_LOGO_FADE_IN_LOOP);
			break;
		case SplashViewController.STATE.TELRENOR_LOGO_SHOW_INIT:
			this.m_ElapseTime = 0f;
			this.ChangeState(SplashViewController.STATE.TELRENOR_LOGO_SHOW_LOOP);
			break;
		case SplashViewController.STATE.TELRENOR_LOGO_SHOW_LOOP:
			this.m_ElapseTime += Time.deltaTime;
			if (this.m_ElapseTime >= 2f)
			{
				this.ChangeState(SplashViewController.STATE.TELRENOR_LOGO_FADE_OUT_INIT);
			}
			break;
		case SplashViewController.STATE.TELRENOR_LOGO_FADE_OUT_INIT:
			// This fade-out ends the splash: its callback frees both logo textures, sets FINISH
			// and restores raycasts.
			Singleton<FadeManager>.Instance.FadeOutContinue(0.5f, delegate
			{
				this.m_JalvanixLogo.texture = null;
				this.m_TelreNorLogo.texture = null;
				this.ChangeState(SplashViewController.STATE.FINISH);
				Singleton<FadeManager>.Instance.SetRaycastTarget(true);
			});
			this.ChangeState(SplashViewController.STATE.TELRENOR_LOGO_FADE_OUT_LOOP);
			break;
		}
	}

	private void ChangeState(SplashViewController.STATE state)
	{
		this.m_State = state;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Taps are ignored once the final fade-out has begun, so it is not restarted, and during
		// the tutorial. Any other tap, from any earlier state, jumps to the final fade-out.
		if (this.m_State == SplashViewController.STATE.TELRENOR_LOGO_FADE_OUT_INIT)
		{
			return;
		}
		if (this.m_State == SplashViewController.STATE.TELRENOR_LOGO_FADE_OUT_LOOP)
		{
			return;
		}
		if (Singleton<GameSystem>.Instance.IsTutorial)
		{
			return;
		}
		this.ChangeState(SplashViewController.STATE.TELRENOR_LOGO_FADE_OUT_INIT);
	}
}
