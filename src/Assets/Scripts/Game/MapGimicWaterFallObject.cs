/*
 * Runs a per-frame state machine for a waterfall gimmick placed on one map cell. Init positions it
 * and either starts a cool-down countdown or goes straight to waiting. Once StartAnimation is
 * called from outside, it launches its water effect objects, and every frame they run, NPCs on the
 * effects' cells are made to flow. When all effects report finished, the object hides itself,
 * decrements the beat-gimmick count and asks the map to deploy beat gimmicks again. Update does
 * nothing at all while the game is over.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapGimicWaterFallObject : MonoBehaviour {
	[SerializeField]
	private Image m_Image;

	[SerializeField]
	private WaterEffectObject[] m_EffectObjects;

	[SerializeField]
	private Text m_CoolTimeText;
	
	public enum STATE {
		NONE,

		COOL_TIME_INIT,
		COOL_TIME_LOOP,

		WAITING_INIT,
		WAITING_LOOP,

		ANIMATION_INIT,
		ANIMATION_LOOP
	}

	private IntVector2 m_CurrentPoint;
	
	private STATE m_State;
	private float m_Time;
	private float m_Duration;

	public void Init( IntVector2 pt, bool isEnableCoolTime )
	{
		m_Image.gameObject.SetActive( false );
		m_CoolTimeText.gameObject.SetActive( false );

		m_CurrentPoint = pt;
		this.transform.localPosition = ViewControllerManager.Instance.
			MapViewController.GetMapPiecePosition( pt );
		m_Image.color = Color.white;
		m_Image.gameObject.SetActive( true );
		m_Image.sprite = ResourceManager.Instance.GetMapGimicSprite( 7 );
		m_Image.transform.localPosition = new Vector3( 0f, 20f, 0f );
		m_Image.SetNativeSize();

		m_CoolTimeText.color = Color.white;
		m_CoolTimeText.transform.localPosition = new Vector3( 2f, -55f, 0f );

		for( int i = 0; i < m_EffectObjects.Length; i ++ )
		{
			m_EffectObjects[ i ].Init(
				i,
				this.transform );
		}

		// One second is added because the countdown compares against m_Duration - 1. For example,
		// cool_time 5 gives m_Duration 6, so the text starts at "5", counts down to "1" and
		// waiting begins once m_Time reaches 5.
		m_Duration = MasterData.Gimics.Get( 7 ).cool_time + 1f;
		
		if( !isEnableCoolTime )
		{
			// クールタイム0
			m_Duration = 0f;
			// With cool time disabled, the countdown states are skipped and the gimmick is
			// immediately waitable.
			this.ChangeState( STATE.WAITING_INIT );
			return;
		}
		
		this.ChangeState( STATE.COOL_TIME_INIT );
	}

	private void Update()
	{
		if( Singleton<GameSystem>.Instance.IsGameOver() ){ return; }

		switch( m_State )
		{
		case STATE.COOL_TIME_INIT:
			m_Time = 0f;
			m_Image.sprite = ResourceManager.Instance.GetMapGimicSprite( 7 );
			m_Image.color = Color.black;
			m_CoolTimeText.text = ((int)m_Duration - 1).ToString();
			m_CoolTimeText.gameObject.SetActive( true );
			m_Image.gameObject.SetActive( true );
			this.ChangeState( STATE.COOL_TIME_LOOP );
			break;
			
		case STATE.COOL_TIME_LOOP:
			{
				m_Time += Time.deltaTime;
				// Snapping m_Time to m_Duration here keeps the state from re-entering this branch.
				if( m_Time >= (m_Duration - 1) )
				{
					m_Time = m_Duration;
					this.ChangeState( STATE.WAITING_INIT );
					m_CoolTimeText.gameObject.SetActive( false );
					m_Image.sprite = ResourceManager.Instance.GetMapGimicSprite( 7 );
					m_Image.color = Color.white;
					if( m_Duration != 0 )
					{
						Singleton<SoundManager>.Instance.PlaySE( SOUNDLIST.SE_32_FINISH_COOL_TIME_BOMB, 0.5f );
					}
				}
				else
				{
					m_CoolTimeText.text = ((int)(m_Duration - m_Time)).ToString();
				}
			}
			break;
			
		case STATE.WAITING_INIT:
			m_Image.gameObject.SetActive( true );
			this.ChangeState( STATE.WAITING_LOOP );
			break;
			
		case STATE.WAITING_LOOP:
			break;
			
		case STATE.ANIMATION_INIT:
			{
				MapPieceStateData state = ViewControllerManager.Instance.
					MapViewController.GetMapPieceObject( m_CurrentPoint ).GetStateData();
				// Resets the cell's beat gimmick state before the water is released.
				state.BeatGimicReset();
				for( int i = 0; i < m_EffectObjects.Length; ++ i )
				{
					// Start times are staggered by 0.05 s per index, so effect 3 starts 0.15 s
					// after effect 0.
					m_EffectObjects[ i ].StartAnimation( i * 0.05f );
				}
				m_Image.gameObject.SetActive( false );

				for( int i = 0; i < m_EffectObjects.Length; ++ i )
				{
					this.CheckHitNpc( i, m_EffectObjects[ i ].GetPoint() );
				}
				Singleton<SoundManager>.Instance.PlaySE( SOUNDLIST.SE_25_WATER_STREAM, 0.5f );

				this.ChangeState( STATE.ANIMATION_LOOP );
			}
			break;
			
		case STATE.ANIMATION_LOOP:
			// Hits are rechecked every frame, so an NPC that reaches an effect's cell while the
			// effect is still running is also caught.
			for( int i = 0; i < m_EffectObjects.Length; ++ i )
			{
				this.CheckHitNpc( i, m_EffectObjects[ i ].GetPoint() );
			}

			for( int i = 0; i < m_EffectObjects.Length; ++ i )
			{
				if( !m_EffectObjects[ i ].IsFinished() )
				{
					// While any effect is unfinished, Update returns here, so the teardown below
					// runs only once, when every effect has finished.
					return;
				}
			}
			
			this.ChangeState( STATE.NONE );
			this.gameObject.SetActive( false );
			ViewControllerManager.Instance.MapGimicBeatViewController.SubCount();
			ViewControllerManager.Instance.MapViewController.DeployBeatGimic( true );
			break;
		}
	}
	
	/// <summary>
	/// An NPC matches if either its logical point or the map point derived from its screen position
	/// equals pt. NPCs for which IsEffectWater is false are skipped.
	/// </summary>
	private void CheckHitNpc( int index, IntVector2 pt )
	{
		MapViewController mapViewController = ViewControllerManager.Instance.MapViewController;
		NpcViewController npcViewController = ViewControllerManager.Instance.NpcViewController;
		for( int i = 0; i < npcViewController.GetNpcObjectLength(); ++ i )
		{
			NpcObject npc = npcViewController.GetNpcObject( i );
			if( !npc.IsEffectWater() ){ continue; }

			IntVector2 npcPoint = npc.GetPoint();
			IntVector2 npcMapPoint = mapViewController.GetMapPoint( npc.GetPosition() );
			if( npcPoint.x == pt.x &&
			    npcPoint.y == pt.y )
			{
				npc.StartFlowAnimation( m_EffectObjects[ index ].gameObject );
			}

			if( npcMapPoint.x == pt.x &&
			    npcMapPoint.y == pt.y )
			{
				npc.StartFlowAnimation( m_EffectObjects[ index ].gameObject );
			}
		}
	}

	public void StartAnimation()
	{
		this.ChangeState( STATE.ANIMATION_INIT );
		// The gimmick's own cell is checked at once with effect 0, before the next Update runs
		// ANIMATION_INIT.
		this.CheckHitNpc( 0, m_CurrentPoint );
	}
	
	/// <summary>
	/// This is true only in WAITING_LOOP, so it stays false for the frame spent in WAITING_INIT.
	/// </summary>
	public bool IsWaiting()
	{
		return m_State == STATE.WAITING_LOOP;
	}
	
	public bool IsAnimation()
	{
		bool isAnimation =
			m_State == STATE.ANIMATION_INIT ||
			m_State == STATE.ANIMATION_LOOP;
		return isAnimation;
	}

	private void ChangeState( STATE state )
	{
		m_State = state;
	}
}
