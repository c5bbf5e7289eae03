/*
 * Runs the boot splash as a per-frame state machine. The first logo fades in through its own
 * alpha, and the SDK managers are initialised. FadeManager then fades to the second logo, game
 * data is built, and a final fade-out loads MainScene asynchronously. Each *_INIT state does its
 * setup once and hands over to a *_LOOP state, so every step costs at least one frame. The
 * fade-out states wait on FadeManager callbacks, and only those callbacks move the machine past
 * them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LogoScene : MonoBehaviour, IPointerDownHandler
{
	/// <summary>
	/// NONE, JALVANIX_LOGO_FADE_OUT_LOOP, TELRENOR_LOGO_FADE_OUT_LOOP and FINISH have no case in
	/// Update, so nothing happens each frame while the machine is in them.
	/// </summary>
	public	enum	STATE{
		NONE,
		JALVANIX_LOGO_FADE_IN_INIT,		//	最初のロゴフェードイン初期化
		JALVANIX_LOGO_FADE_IN_LOOP,		//	最初のロゴフェードイン中
		SCENE_INIT,					//	シーン初期化
		SCENE_LOOP,					//	シーンループ
		JALVANIX_LOGO_SHOW_INIT,		//	最初のロゴ表示初期化
		JALVANIX_LOGO_SHOW_LOOP,		//	最初のロゴ表示中
		JALVANIX_LOGO_FADE_OUT_INIT,	//	最初のロゴフェードアウト初期化
		JALVANIX_LOGO_FADE_OUT_LOOP,	//	最初のロゴフェードアウト中
		TELRENOR_LOGO_FADE_IN_INIT,	//	次のロゴフェードイン初期化
		TELRENOR_LOGO_FADE_IN_LOOP,	//	次のロゴフェードイン中
		CREATE_MASTER_DATA_INIT,	//	マスター生成初期化
		CREATE_MASTER_DATA_LOOP,	//	マスター生成中
		TELRENOR_LOGO_SHOW_INIT,		//	次のロゴ表示初期化
		TELRENOR_LOGO_SHOW_LOOP,		//	次のロゴ表示中
		TELRENOR_LOGO_FADE_OUT_INIT,	//	次のロゴフェードアウト初期化
		TELRENOR_LOGO_FADE_OUT_LOOP,	//	次のロゴフェードアウト中
		FINISH,						//	完了
	}

	[SerializeField]
	private	RawImage	m_JalvanixLogo;
	[SerializeField]
	private	RawImage	m_TelreNorLogo;

	private	STATE	m_State;
	/// <summary>
	/// Seconds spent in the current show state; each *_SHOW_INIT resets it to zero.
	/// </summary>
	private	float	m_ElapseTime;
	/// <summary>
	/// Progress of the first logo's own fade-in, from 0 to 1.
	/// </summary>
	private	float	m_FadeRatio;
	/// <summary>
	/// Scratch colour: Color is a struct, so alpha is edited on a copy and then written back to the
	/// image.
	/// </summary>
	private	Color	m_Color;

	void Start()
	{
		this.ChangeState (STATE.NONE);

		//	最初のロゴ透明化
		m_Color = m_JalvanixLogo.color;
		// The first logo starts fully transparent and the second starts hidden; the two swap only
		// in the first fade-out's callback.
		m_Color.a = 0.0f;
		m_JalvanixLogo.color = m_Color;
		m_JalvanixLogo.gameObject.SetActive (true);
		m_TelreNorLogo.gameObject.SetActive (false);

		Debug.SetUp ();

		// Enters the first fade-in state; Update does the work from the next frame.
		this.StartAction ();
	}

	public	void	SetActiveView( bool active )
	{
		this.gameObject.SetActive (active);
	}

	public	void	StartAction()
	{
		this.ChangeState (STATE.JALVANIX_LOGO_FADE_IN_INIT);
	}

	/// <summary>
	/// True only once the final fade-out callback has run, which is also when the MainScene load
	/// begins.
	/// </summary>
	public	bool	IsFinished()
	{
		return (m_State == STATE.FINISH);
	}

	void Update()
	{
		switch( m_State )
		{
			case STATE.JALVANIX_LOGO_FADE_IN_INIT:
				Singleton<TouchManager>.Instance.Init();

				m_FadeRatio = 0.0f;
				// Raycast targeting on FadeManager is switched off here and switched back on only
				// in the final fade-out callback.
				Singleton<FadeManager>.Instance.SetRaycastTarget (false);
				this.ChangeState (STATE.JALVANIX_LOGO_FADE_IN_LOOP);
				break;

			case STATE.JALVANIX_LOGO_FADE_IN_LOOP:
				// Adds real seconds, so the fade-in takes about one second; at 60 fps each frame
				// adds about 0.0167.
				m_FadeRatio += Time.deltaTime;
				// The state changes before alpha is written, so the last frame still writes the
				// clamped alpha of 1.0.
				if (m_FadeRatio >= 1.0f) {
					m_FadeRatio = 1.0f;
					this.ChangeState (STATE.SCENE_INIT);
				}

				m_Color = m_JalvanixLogo.color;
				m_Color.a = Util.Lerp.Linear (m_FadeRatio, 0.0f, 1.0f);
				m_JalvanixLogo.color = m_Color;
				break;

			case STATE.SCENE_INIT:
				Singleton<TapjoyManager>.Instance.Init();
				AdfurikunMovieRewardUtility.instance.Init();
				Singleton<GoogleAnalyticsManager>.Instance.Init();
				Singleton<GoogleAnalyticsManager>.Instance.StartSession();
				Singleton<EveryplayManager>.Instance.Init();
				Singleton<FacebookManager>.Instance.Init();
				this.ChangeState (STATE.SCENE_LOOP);
				break;

			// Pass-through state that costs one frame before the show timer starts.
			case STATE.SCENE_LOOP:
				this.ChangeState (STATE.JALVANIX_LOGO_SHOW_INIT);
				break;

			case STATE.JALVANIX_LOGO_SHOW_INIT:
				m_ElapseTime = 0.0f;
				this.ChangeState (STATE.JALVANIX_LOGO_SHOW_LOOP);
				break;

			case STATE.JALVANIX_LOGO_SHOW_LOOP:
				m_ElapseTime += Time.deltaTime;
				// Holds the first logo for one second of accumulated frame time.
				if (m_ElapseTime >= 1.0f) {
					this.ChangeState (STATE.JALVANIX_LOGO_FADE_OUT_INIT);
				}
				break;

			case STATE.JALVANIX_LOGO_FADE_OUT_INIT:
				// The callback swaps the logos and advances the machine; until it runs, the state
				// sits in JALVANIX_LOGO_FADE_OUT_LOOP, which Update ignores.
				Singleton<FadeManager>.Instance.FadeOut (0.5f, () => {
					m_JalvanixLogo.gameObject.SetActive(false);
					m_TelreNorLogo.gameObject.SetActive(true);
					this.ChangeState (STATE.TELRENOR_LOGO_FADE_IN_INIT);
				});
				this.ChangeState (STATE.JALVANIX_LOGO_FADE_OUT_LOOP);
				break;

			case STATE.TELRENOR_LOGO_FADE_IN_INIT:
				// Master data is built only after this fade-in's callback runs.
				Singleton<FadeManager>.Instance.FadeIn (0.5f, () => {
					this.ChangeState (STATE.CREATE_MASTER_DATA_INIT);
				});
				this.ChangeState (STATE.TELRENOR_LOGO_FADE_IN_LOOP);
				break;

			case STATE.TELRENOR_LOGO_FADE_IN_LOOP:
				// Idles until the FadeIn callback above changes the state.
				break;

			case STATE.CREATE_MASTER_DATA_INIT:
				Singleton<GameSystem> .Instance.Init ();
				Singleton<GameSystem> .Instance.CreateMasterDatas ();	//	マスターを作る
				Singleton<GameSystem> .Instance.CreateUserData ();		//	ユーザーデータを作る
				Singleton<GameSystem> .Instance.LoadGameRecordData();	//	記録を読み込む
				// The tutorial is pending whenever the saved finished flag is not set.
				Singleton<GameSystem>.Instance.IsTutorial = !Singleton<GameSystem>.Instance.GetUserData().IsFinisehdTutorial;
				// A finished flag with no recorded plays forces the tutorial again and clears the
				// flag: IsFinisehdTutorial true with TotalPlayCount 0 gives IsTutorial true.
				if(Singleton<GameSystem>.Instance.IsTutorial == false && Singleton<GameSystem>.Instance.GetUserRecordData().TotalPlayCount == 0)
				{
					Singleton<GameSystem>.Instance.GetUserData().IsFinisehdTutorial = false;
					Singleton<GameSystem>.Instance.IsTutorial = true;
				}
				this.ChangeState (STATE.CREATE_MASTER_DATA_LOOP);
				break;

			case STATE.CREATE_MASTER_DATA_LOOP:
				this.ChangeState (STATE.TELRENOR_LOGO_SHOW_INIT);
				break;

			case STATE.TELRENOR_LOGO_SHOW_INIT:
				m_ElapseTime = 0.0f;
				this.ChangeState (STATE.TELRENOR_LOGO_SHOW_LOOP);
				break;

			case STATE.TELRENOR_LOGO_SHOW_LOOP:
				m_ElapseTime += Time.deltaTime;
				// The second logo also holds for one second, but a tap or OnClickSkip can jump
				// past this wait.
				if (m_ElapseTime >= 1.0f) {
					this.ChangeState (STATE.TELRENOR_LOGO_FADE_OUT_INIT);
				}
				break;

			case STATE.TELRENOR_LOGO_FADE_OUT_INIT:
				// Reached normally or through a skip. The callback releases both logo textures,
				// marks FINISH, re-enables raycast targeting and starts the scene load.
				Singleton<FadeManager>.Instance.FadeOut (0.5f, () => {
					m_JalvanixLogo.texture = null;
					m_TelreNorLogo.texture = null;

					this.ChangeState (STATE.FINISH);
					Singleton<FadeManager>.Instance.SetRaycastTarget (true);
					StartCoroutine (LoadRoutine ());
				});
				this.ChangeState (STATE.TELRENOR_LOGO_FADE_OUT_LOOP);
				break;
		}
	}

	/// <summary>
	/// Starts the asynchronous MainScene load, shows the loading display, then yields once per
	/// frame until the load reports done.
	/// </summary>
	private	IEnumerator	LoadRoutine()
	{
		//	メインシーンに遷移する
		AsyncOperation	op = SceneManager.LoadSceneAsync ("MainScene");
		Singleton<LoadingManager>.Instance.Show ();
		while(op.isDone == false)
		{
			yield return true;
		}
	}

	private	void	ChangeState( STATE state )
	{
		m_State = state;
	}

	//	スキップボタン押下
	public	void	OnClickSkip()
	{
		// While a fade-out is already under way, re-entering its INIT state would call FadeOut and
		// register the callback a second time.
		if( m_State == STATE.TELRENOR_LOGO_FADE_OUT_INIT )
		{
			return;
		}
		if( m_State == STATE.TELRENOR_LOGO_FADE_OUT_LOOP )
		{
			return;
		}

		// Skipping is refused while GetUserData() is null or while the tutorial is pending.
		if( Singleton<GameSystem>.Instance.GetUserData() == null )
		{
			return;
		}
		if( Singleton<GameSystem>.Instance.IsTutorial )
		{
			return;
		}

		// Jumps from the current state straight to the final fade-out, dropping any remaining show
		// time.
		this.ChangeState (STATE.TELRENOR_LOGO_FADE_OUT_INIT);
	}

	/// <summary>
	/// A pointer press on this object acts like the skip button and goes through the same guards.
	/// </summary>
	public	void	OnPointerDown( PointerEventData eventData )
	{
		if( m_State == STATE.TELRENOR_LOGO_FADE_OUT_INIT )
		{
			return;
		}
		if( m_State == STATE.TELRENOR_LOGO_FADE_OUT_LOOP )
		{
			return;
		}

		if( Singleton<GameSystem>.Instance.GetUserData() == null )
		{
			return;
		}
		if( Singleton<GameSystem>.Instance.IsTutorial )
		{
			return;
		}
		
		this.ChangeState (STATE.TELRENOR_LOGO_FADE_OUT_INIT);
	}
}
