/*
 * Options panel that slides up from below when shown and back down when hidden. It holds the
 * sound, language, credit, tutorial, terms and privacy actions. Show stores the caller's
 * callbacks, refreshes the sound icon and texts, and registers a back-key handler. Every close
 * path pops that handler again. Update runs the slide animation. The panel deactivates itself once
 * the hide animation ends, and IsShow reports that active flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TopOptionViewController : MonoBehaviour
{
	public enum STATE
	{
		NONE,
		SHOW_INIT,
		SHOW_LOOP,
		HIDE_INIT,
		HIDE_LOOP,
		FINISH,
	}

	[SerializeField]
	private GameObject m_BackButton;

	#region Options
	[SerializeField]
	private GameObject m_SoundButtonObject;
	[SerializeField]
	private GameObject m_CreditButtonObject;
	[SerializeField]
	private GameObject m_LanguageButtonObject;
	[SerializeField]
	private GameObject m_UserAgreementButtonObject;
	[SerializeField]
	private GameObject m_PrivacyPolicyButtonObject;
	[SerializeField]
	private Image m_SoundOnImage;
	[SerializeField]
	private Image m_SoundOffImage;

	[SerializeField]
	private Text m_SoundButtonText;
	[SerializeField]
	private Text m_LanguageButtonText;
	[SerializeField]
	private Text m_CreditButtonText;
	[SerializeField]
	private Text m_UserAgreeButtonText;
	[SerializeField]
	private Text m_PrivacyPolicyButtonText;
	[SerializeField]
	private Text m_VersionText;
	#endregion

	/// <summary>
	/// Receives a tutorial id when the how-to-play button is used; when null, that button does
	/// nothing beyond its click sound.
	/// </summary>
	private System.Action<int> m_CallbackHowToPlay = null;
	private System.Action		m_CallbackHide = null;
	private STATE				m_State;
	/// <summary>
	/// Animation progress from 0 to 1. SPEED 4 means a slide lasts about 0.25 seconds; at 60 fps
	/// each frame adds about 0.067.
	/// </summary>
	private float				m_Ratio;

	private readonly Vector3 SHOW_POSITION = Vector3.zero;
	private readonly Vector3 HIDE_POSITION = new Vector3(0,-1200,0);
	private readonly float SPEED = 4f;

	private void ChangeState(STATE state)
	{
		m_State = state;
	}
	public bool IsShow()
	{
		return this.gameObject.activeSelf;
	}
	private void Update()
	{
		switch (m_State)
		{
		case STATE.SHOW_INIT:
			m_Ratio = 0f;
			ChangeState(STATE.SHOW_LOOP);
			break;
		case STATE.SHOW_LOOP:
			m_Ratio += Time.deltaTime * SPEED;
			// The ratio is clamped to 1 before the lerp below, so the last frame lands exactly on
			// the end position.
			if (m_Ratio >= 1f)
			{
				m_Ratio = 1f;
				ChangeState(STATE.FINISH);
			}
			transform.localPosition = Util.Lerp.EaseOutQuad(m_Ratio, HIDE_POSITION, SHOW_POSITION);
			break;
		case STATE.HIDE_INIT:
			m_Ratio = 0f;
			ChangeState(STATE.HIDE_LOOP);
			break;
		case STATE.HIDE_LOOP:
			m_Ratio += Time.deltaTime * SPEED;
			if (m_Ratio >= 1f)
			{
				m_Ratio = 1f;
				ChangeState(STATE.FINISH);
				
				// The object deactivates only at the end of the hide slide, which is what makes
				// IsShow turn false.
				this.gameObject.SetActive(false);
			}
			transform.localPosition = Util.Lerp.EaseOutQuad(m_Ratio, SHOW_POSITION, HIDE_POSITION);
			break;
		}
	}

	public void Show(System.Action<int> callbackHowToPlay, System.Action callbackHide )
	{
		m_CallbackHowToPlay = callbackHowToPlay;
		m_CallbackHide = callbackHide;

		SetSoundButton();
		UpdateText();

		// Starting at the hidden position before activation avoids a frame drawn at a stale
		// position before the slide begins.
		this.transform.localPosition = HIDE_POSITION;
		this.gameObject.SetActive(true);
		ChangeState(STATE.SHOW_INIT);
		// Each Show pushes one back-key callback. OnClickCloseButton and OnClickHowToPlay pop it;
		// Hide alone does not.
		Singleton<GameSystem>.Instance.PushBackKeyCallback(() =>
		{
			OnClickCloseButton();
		});
	}
	/// <summary>
	/// Public so the texts and font can be refreshed from outside, for example after a language
	/// change, without reopening the panel.
	/// </summary>
	public void UpdateText() 
	{
		m_SoundButtonText.text = MasterData.TextResources.GetByKey("OPTION_SOUND");
		m_SoundButtonText.font = Singleton<ResourceManager>.Instance.GetFont();

		m_LanguageButtonText.text = MasterData.TextResources.GetByKey("OPTION_LANGUAGE");
		m_LanguageButtonText.font = Singleton<ResourceManager>.Instance.GetFont();

		m_CreditButtonText.text = MasterData.TextResources.GetByKey("OPTION_CREDIT");
		m_CreditButtonText.font = Singleton<ResourceManager>.Instance.GetFont();

		m_UserAgreeButtonText.text = MasterData.TextResources.GetByKey("OPTION_USER_AGREEMENT");
		m_UserAgreeButtonText.font = Singleton<ResourceManager>.Instance.GetFont();

		m_PrivacyPolicyButtonText.text = MasterData.TextResources.GetByKey("OPTION_PRIVACY_POLICY");
		m_PrivacyPolicyButtonText.font = Singleton<ResourceManager>.Instance.GetFont();

		m_VersionText.text = string.Format("v{0}", "1.0.5");
	}
	public void Hide()
	{
        // The hide callback runs at the start of the slide, not when it finishes.
        if(m_CallbackHide != null)
		{
			m_CallbackHide();
		}
		this.transform.localPosition = SHOW_POSITION;
		ChangeState(STATE.HIDE_INIT);
	}
	private void SetSoundButton()
	{
		// A SoundSetting of 1 means sound on and 0 means off. Any other value leaves both icons
		// hidden.
		var soundSetting = Singleton<GameSystem>.Instance.GetUserData().SoundSetting;
		m_SoundOnImage.gameObject.SetActive(soundSetting == 1);
		m_SoundOffImage.gameObject.SetActive(soundSetting == 0);
	}
	public void OnClickCloseButton()
	{	
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_2_CLICK_CLOSE, 0.5f);
		Hide();
		Singleton<GameSystem>.Instance.PopBackKeyCallback();
	}
	public void OnClickSoundButton()
	{
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		var soundSetting = Singleton<GameSystem>.Instance.GetUserData().SoundSetting;
		// Flips the setting between 0 and 1, then saves it, applies it to SoundManager and
		// refreshes the icon, in that order.
		if (soundSetting == 0)
		{
			Singleton<TapjoyManager>.Instance.Tracking("option",
				"option-total",
				"sound_off");
			soundSetting = 1;
		}
		else
		{
			Singleton<TapjoyManager>.Instance.Tracking("option",
				"option-total",
				"sound_on");
			soundSetting = 0;
		}
		Singleton<GameSystem>.Instance.GetUserData().SoundSetting = soundSetting;
		Singleton<GameSystem>.Instance.SaveUserData();
		Singleton<SoundManager>.Instance.SoundOnOff(soundSetting == 1);
		SetSoundButton();
	}
	public void OnClickChangeLanguage()
	{
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		Singleton<DialogManager>.Instance.ChangeLanguageDialog.Show();
		Singleton<TapjoyManager>.Instance.Tracking( "option",
											 		"option-total",
													"language");
	}
	public void OnClickHowToPlay()
	{
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		// The click sound plays even when there is no tutorial callback, but nothing else happens.
		if (m_CallbackHowToPlay == null)
		{
			return;
		}
		Singleton<TapjoyManager>.Instance.Tracking("option",
			"option-total",
			"tutorial");
		// The tutorial flags and TutorialManager are set up before the panel hides and the
		// callback runs. IsHelpTutorial is set only after the callback returns, so code inside the
		// callback still sees its earlier value.
		Singleton<GameSystem>.Instance.IsTutorial = true;
		Singleton<TutorialManager>.Instance.Init();
		Hide();
		Singleton<GameSystem>.Instance.PopBackKeyCallback();
		m_CallbackHowToPlay(9001);
		Singleton<TutorialManager>.Instance.IsHelpTutorial = true;
	}
	public void OnClickCredit()
	{
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		Singleton<TapjoyManager>.Instance.Tracking("option",
			"option-total",
			"credit");
		Singleton<DialogManager>.Instance.CreditDialog.Show();
	}
	public void OnClickUserAgreement()
	{
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		Singleton<TapjoyManager>.Instance.Tracking("option",
			"option-total",
			"user_agreement");
		Singleton<WebViewManager>.Instance.ShowTermsOfUse();
	}
	public void OnClickPrivacyPolicy()
	{
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		Singleton<TapjoyManager>.Instance.Tracking("option",
			"option-total",
			"privacy_policy");
		Singleton<WebViewManager>.Instance.ShowPrivacy();
	}
}
