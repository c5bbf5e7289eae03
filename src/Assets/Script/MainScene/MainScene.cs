/*
 * Drives the main scene as a state machine. After one frame it initialises the views, applies the
 * saved sound setting, sets up the web view manager and records a boot event. It then alternates
 * between the top view and the game view. Each view is opened once in its INIT state and polled in
 * its LOOP state until ViewManager reports it finished.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;


public class MainScene : MonoBehaviour {

	public	enum	STATE{
		NONE,
		SCENE_INIT,	//	初期化
		SCENE_LOOP,	//	ループ
		TOP_VIEW_INIT,	//	トップを開く 初期化
		TOP_VIEW_LOOP,	//	トップを開く
		GAME_VIEW_INIT,	//	ゲーム画面初期化
		GAME_VIEW_LOOP,	//	ゲーム画面
	}

	//	シーン状態
	private	STATE			m_State;

	//	開始処理
	IEnumerator Start()
	{
		// Waits one frame; until then m_State is NONE and Update does nothing.
		yield return true;

		this.ChangeState (STATE.SCENE_INIT);
	}

	void Update()
	{
		switch (m_State) {
			//	初期化
			case STATE.SCENE_INIT:
				Singleton<ViewManager>.Instance.Init ();

				//	サウンドのオンオフを適用
				int curSoundSetting = Singleton<GameSystem>.Instance.GetUserData ().SoundSetting;
				// Sound is on only when SoundSetting is exactly 1.
				Singleton<SoundManager>.Instance.SoundOnOff (curSoundSetting == 1);

				//	WebViewManagerの初期化
				Singleton<WebViewManager>.Instance.Init();

				//	アプリ起動を記録
				Singleton<TapjoyManager>.Instance.Tracking("boot", "boot-app_boot", 1);

				this.ChangeState (STATE.SCENE_LOOP);
				break;

			//	ループ
			case STATE.SCENE_LOOP:
				this.ChangeState (STATE.TOP_VIEW_INIT);
				break;

			//	トップを開く
			case STATE.TOP_VIEW_INIT:
				Singleton<ViewManager>.Instance.ChangeView (ViewManager.VIEW.TOP);
				this.ChangeState (STATE.TOP_VIEW_LOOP);
				break;
			//	トップを開く
			case STATE.TOP_VIEW_LOOP:
				if( Singleton<ViewManager>.Instance.IsFinishViewTop () ) {
					this.ChangeState (STATE.GAME_VIEW_INIT);
				}
				break;

			//	ゲーム起動
			case STATE.GAME_VIEW_INIT:
				Singleton<ViewManager> .Instance.ChangeView (ViewManager.VIEW.GAME);
				this.ChangeState (STATE.GAME_VIEW_LOOP);
				break;
			//	ゲーム終了待ち
			case STATE.GAME_VIEW_LOOP:
				if (Singleton<ViewManager> .Instance.IsFinishViewGame ()) {
					// Finishing a game returns to the top view, so the cycle has no exit state.
					this.ChangeState (STATE.TOP_VIEW_INIT);
				}
				break;
		}
	}

	//	シーン状態を変更する
	private	void	ChangeState( STATE state )
	{
		m_State = state;
	}
}
