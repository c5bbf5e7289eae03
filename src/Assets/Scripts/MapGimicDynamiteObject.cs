/*
 * Runs one dynamite gimmick on a map cell with the same frame-driven state machine as the bomb: an
 * optional cool-time countdown, a two-sprite idle loop, then an explosion started from outside
 * through StartAnimation. On the explosion's first frame it kills eligible NPCs on its own cell
 * and on the cells directly left and right of it. While three explosion sprites play, two effect
 * images slide outward horizontally in opposite directions. Afterwards the object deactivates
 * itself so IsAvailable reports it free, and the map piece and beat-gimmick count for its cell are
 * updated.
 */
using UnityEngine;
using UnityEngine.UI;
using Constant;

public class MapGimicDynamiteObject : MonoBehaviour
{
	[SerializeField]
	private Image		m_Image;
	[SerializeField]
	private Image		m_EffectImage1;
	[SerializeField]
	private Image		m_EffectImage2;
	[SerializeField]
	private Text		m_CoolTimeText;
	private IntVector2	m_CurrentPoint;

	public enum STATE
	{
		NONE,
		COOL_TIME_INIT,
		COOL_TIME_LOOP,
		WAITING_INIT,
		WAITING_LOOP,
		ANIMATION_INIT,
		ANIMATION_LOOP,
	}
	private STATE m_State;

	private float			m_Time;
	private float			m_Duration;
	private float			m_AnimationFrame;
	private int				m_AnimationIndex;
	private int				m_PrevAnimationIndex;
	/// <summary>
	/// Effect image 1 moves from here toward -m_EndPosition and effect image 2 toward
	/// m_EndPosition, so the two images spread left and right.
	/// </summary>
	private Vector3			m_StartPosition;
	private Vector3			m_EndPosition;

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init( IntVector2 pt , bool isEnableCoolTime )
	{
		// Indices are reset here rather than in WAITING_INIT, so the first idle frame after Init
		// always differs from 0 and sets a sprite.
		m_AnimationFrame	 = 0.0f;
		m_AnimationIndex     = 0;
		m_PrevAnimationIndex = 0;

		m_Image.gameObject.SetActive( false );
		m_CoolTimeText.gameObject.SetActive( false );

		m_CurrentPoint = pt;

		// 位置初期化
		transform.localPosition = Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPiecePosition( pt );

		// 画像
		m_Image.color  = Color.white;
		m_Image.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite( ( int )Constant.Manager.MapGimick.TYPE.DYNAMITE );
		m_Image.SetNativeSize();
		m_Image.transform.localPosition = new Vector3( 0f , 20f , 0f );

		m_EffectImage1.gameObject.SetActive( false );
		m_EffectImage2.gameObject.SetActive( false );
		// The effect images use sprite indices 6 and 7, apart from the idle (1–2) and explosion
		// (3–5) indices used in Update.
		m_EffectImage1.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite( ( int )Constant.Manager.MapGimick.TYPE.DYNAMITE , 6 );
		m_EffectImage2.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite( ( int )Constant.Manager.MapGimick.TYPE.DYNAMITE , 7 );
		m_EffectImage1.SetNativeSize();
		m_EffectImage2.SetNativeSize();
		m_EffectImage1.transform.localPosition = Vector3.zero;
		m_EffectImage2.transform.localPosition = Vector3.zero;

		m_CoolTimeText.color = Color.white;
		m_CoolTimeText.transform.localPosition = new Vector3( 4f , -58f , 0f );
		// Cool time plus one second, or 0 without cool time; with cool_time 2 the countdown shows
		// 2, then 1 as (int)(3 - m_Time), and never 0.
		m_Duration = MasterData.Gimics.Get( ( int )Constant.Manager.MapGimick.TYPE.DYNAMITE ).cool_time +1;

		if( false == isEnableCoolTime ) {
			m_Duration = 0.0f;
			ChangeState( STATE.WAITING_INIT );
			return;
		}

		ChangeState( STATE.COOL_TIME_INIT );
	}

	/// <summary>
	/// 更新処理.
	/// </summary>
	void Update()
	{
		// While the game is over the countdown, the animation and the effect movement all stay
		// frozen.
		if( Singleton<GameSystem>.Instance.IsGameOver() ) {
			return;
		}

		switch( m_State ) {
			case STATE.COOL_TIME_INIT:
				m_Time = 0.0f;
				m_Image.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite( ( int )Constant.Manager.MapGimick.TYPE.DYNAMITE );
				m_Image.color  = Color.black;
				m_CoolTimeText.text = ( ( int )m_Duration-1).ToString();
				m_CoolTimeText.gameObject.SetActive( true );
				m_Image.gameObject.SetActive( true );

				ChangeState( STATE.COOL_TIME_LOOP );
				break;
			case STATE.COOL_TIME_LOOP:
				m_Time += Time.deltaTime;

				if( m_Time >= m_Duration-1 ) {
					m_Time = m_Duration;

					ChangeState( STATE.WAITING_INIT );
					m_CoolTimeText.gameObject.SetActive( false );
					m_Image.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite( ( int )Constant.Manager.MapGimick.TYPE.DYNAMITE );
					m_Image.color  = Color.white;

					if( m_Duration != 0.0f ) {
						Singleton<SoundManager>.Instance.PlaySE( SOUNDLIST.SE_32_FINISH_COOL_TIME_BOMB , 0.5f );
					}
				}
				else {
					m_CoolTimeText.text = ( ( int )( m_Duration - m_Time ) ).ToString();
				}
				break;
			case STATE.WAITING_INIT:
				m_AnimationFrame = 0.0f;
				m_Image.gameObject.SetActive( true );

				ChangeState( STATE.WAITING_LOOP );
				break;
			case STATE.WAITING_LOOP:
				m_AnimationFrame += Singleton<GameSystem>.Instance.GetAnimationFrameRate();
				m_PrevAnimationIndex = m_AnimationIndex;
				// The cast applies before %, so the idle index alternates 1, 2 as whole frames
				// pass; the sprite is only reassigned when the index changes.
				m_AnimationIndex = ( 1 + ( int )m_AnimationFrame % 2 );

				if( ( m_AnimationIndex - m_PrevAnimationIndex ) == 0 ) {
					break;
				}

				m_Image.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite( ( int )Constant.Manager.MapGimick.TYPE.DYNAMITE ,m_AnimationIndex );
				break;
			case STATE.ANIMATION_INIT:
				m_Time				 = 0.0f;
				m_AnimationFrame	 = 0.0f;
				m_AnimationIndex     = 0;
				m_PrevAnimationIndex = 0;
				m_EffectImage1.gameObject.SetActive( true );
				m_EffectImage2.gameObject.SetActive( true );
				m_StartPosition = Vector3.one;
				m_EndPosition   = new Vector3( 138 , 0 , 0 );
				// Hits are decided once, on the explosion's first frame; NPCs that enter the cells
				// later in the animation are not checked.
				CheckHitNpc( 1 , m_CurrentPoint );
				Singleton<SoundManager>.Instance.PlaySE( SOUNDLIST.SE_21_BOMB , 0.5f );
				ChangeState( STATE.ANIMATION_LOOP );
				break;
			case STATE.ANIMATION_LOOP:
				// Scaled by 7 so the effect images reach their end positions after about 0.14
				// seconds; the clamp below then holds them there.
				m_Time += Time.deltaTime * 7;
				m_AnimationFrame += Singleton<GameSystem>.Instance.GetAnimationFrameRate();
				m_PrevAnimationIndex = m_AnimationIndex;
				// Explosion sprites 3 to 5; SetNativeSize is repeated on each change so every
				// frame keeps its own sprite size.
				m_AnimationIndex = ( 3 + ( int )m_AnimationFrame % 3 );

				if( ( m_AnimationIndex - m_PrevAnimationIndex ) != 0 ) {
					m_Image.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite((int)Constant.Manager.MapGimick.TYPE.DYNAMITE , m_AnimationIndex );
					m_Image.SetNativeSize();
				}

				if( m_Time >= 1.0f ) {
					m_Time = 1.0f;
				}
				// m_Time is clamped to 1 above, so the interpolation parameter stays between 0 and
				// 1.
				m_EffectImage1.transform.localPosition = Util.Lerp.Linear( m_Time , m_StartPosition , -m_EndPosition );
				m_EffectImage2.transform.localPosition = Util.Lerp.Linear( m_Time , m_StartPosition , m_EndPosition );

				// Ends after three whole animation frames; the cleanup that follows matches the
				// bomb's.
				if( m_AnimationFrame >= 3 ) {
					gameObject.SetActive( false );
					ChangeState( STATE.NONE );

					MapPieceStateData mapPieceState = Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPieceObject( m_CurrentPoint ).GetStateData();
					mapPieceState.BeatGimicReset();
					Singleton<ViewControllerManager>.Instance.MapGimicBeatViewController.SubCount();

					Singleton<ViewControllerManager>.Instance.MapViewController.DeployBeatGimic( true );
				}
				break;
		}
	}

	/// <summary>
	/// Kills eligible NPCs in pt's row from x - max to x + max, skipping cells outside the map;
	/// with max 1 and pt (5, 2) it checks (4, 2), (5, 2) and (6, 2).
	/// </summary>
	void CheckHitNpc( int max , IntVector2 pt )
	{
		MapViewController	 mapViewController = Singleton<ViewControllerManager>.Instance.MapViewController;
		NpcViewController	 npcViewController = Singleton<ViewControllerManager>.Instance.NpcViewController;

		for( int i = -max; i <= max; i++ ) {
			int x = pt.x+i;
			int y = pt.y;
			if( mapViewController.IsOutOfRangeArray( x , y ) ) {
				continue;
			}

			// NPCとのあたり判定
			for( int j = 0; j < npcViewController.GetNpcObjectLength(); j++ ) {
				NpcObject npc = npcViewController.GetNpcObject( j );
				// NPCs that have finished all actions, are dead, or report IsEffectDamage false
				// are skipped.
				if( npc.IsFinishedAllAction() ) {
					continue;
				}
				if(npc.IsDead()){
					continue;
				}
				if( npc.IsEffectDamage() == false ) {
					continue;
				}

				// An NPC is hit if either its logical point or the cell under its current position
				// matches, so one moving between cells can be caught by either test.
				IntVector2 npcPoint    = npc.GetPoint();
				IntVector2 npcMapPoint = mapViewController.GetMapPoint( npc.GetPosition() );

				if( npcPoint.x == x && npcPoint.y == y ) {
					npc.StartDeadAnimation( ( int )Constant.Manager.MapGimick.TYPE.DYNAMITE );
				}

				if( npcMapPoint.x == x && npcMapPoint.y == y ) {
					npc.StartDeadAnimation( ( int )Constant.Manager.MapGimick.TYPE.DYNAMITE );
				}
			}
		}
	}

	/// <summary>
	/// アニメーション再生開始.
	/// </summary>
	public void StartAnimation()
	{
		// Only switches state; the hit check, the sound and the effect setup run on the next
		// Update.
		ChangeState( STATE.ANIMATION_INIT );
	}

	/// <summary>
	/// 待機中状態チェック.
	/// </summary>
	public bool IsWaiting()
	{
		return ( STATE.WAITING_LOOP == m_State );
	}

	/// <summary>
	/// アニメーション再生中チェック.
	/// </summary>
	public bool IsAnimation()
	{
		return ( ( STATE.ANIMATION_INIT == m_State ) || 
				 ( STATE.ANIMATION_LOOP == m_State ) );
	}

	/// <summary>
	/// 空きチェック.
	/// </summary>
	public bool IsAvailable()
	{
		// Init does not reactivate the object, so it stays reported as available until the caller
		// activates it.
		return ( !gameObject.activeSelf );
	}

	/// <summary>
	/// ステート切り替え.
	/// </summary>
	private void ChangeState( STATE state )
	{
		m_State = state;
	}
}
