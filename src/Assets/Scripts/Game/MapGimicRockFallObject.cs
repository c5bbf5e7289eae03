/*
 * Runs one falling-rock map gimmick as a state machine. Init places the rock on a map piece and
 * starts either a countdown or the waiting state. Update then advances the state once per frame
 * unless the game is over. An outside call to StartAnimation starts the drop: the rock falls row
 * by row, kills NPCs on each row it reaches and bounces on ground. Once its row reaches 4 it hides
 * itself and has the map deploy a new beat gimmick, and callers poll IsWaiting, IsAnimation and
 * IsAvailable to follow it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapGimicRockFallObject : MonoBehaviour {
	[SerializeField]
	private Image m_Image;

	[SerializeField]
	private Text m_CoolTimeText;

	public enum STATE {
		NONE,
		
		COOL_TIME_INIT,
		COOL_TIME_LOOP,

		WAITING_INIT,
		WAITING_LOOP,

		ANIMATION_INIT,
		ANIMATION_LOOP,

		ANIMATION_FALL_INIT,
		ANIMATION_FALL_LOOP,

		ANIMATION_BROKEN_INIT,
		ANIMATION_BROKEN_LOOP,
	}

	private Transform m_CacheTransform;
	private float m_MoveVelocity;
	private Vector3 m_MoveDeltaVector;
	private Vector3 m_MoveDirectionVector;
	private Vector3 m_StartPosition;
	private Vector3 m_EndPosition;
	private IntVector2 m_CurrentPoint;
	
	private STATE m_State;
	private float m_Time;
	private float m_Duration;
	
	public void Init( IntVector2 pt, bool isEnableCoolTime )
	{
		m_MoveDirectionVector = new Vector3( 0, -1, 0 );

		m_CacheTransform = this.transform;
		m_Image.gameObject.SetActive( false );
		m_CoolTimeText.gameObject.SetActive( false );

		m_CurrentPoint = pt;
		this.transform.localPosition = ViewControllerManager.Instance.
			MapViewController.GetMapPiecePosition( pt );
		m_Image.color = Color.white;
		m_Image.sprite = ResourceManager.Instance.GetMapGimicSprite( 6 );
		m_Image.SetNativeSize();
		m_Image.transform.localPosition = new Vector3( 0f, 20f, 0f );
		m_CoolTimeText.color = Color.white;
		m_CoolTimeText.transform.localPosition = new Vector3( -50f, -10f, 0f );
		// The duration is the master cool_time plus one; for example, cool_time 3 gives 4, so the
		// countdown shows 3, 2, 1 and ends when 3 seconds have passed.
		m_Duration = MasterData.Gimics.Get( 6 ).cool_time + 1f;

		// With the cool time disabled, both countdown states are skipped and the rock is ready at
		// once.
		if( !isEnableCoolTime )
		{
			// クールタイム0
			m_Duration = 0f;
			this.ChangeState( STATE.WAITING_INIT );
			return;
		}

		this.ChangeState( STATE.COOL_TIME_INIT );
	}

	private void Update()
	{
		// Game over freezes every state, including a rock in mid-fall.
		if( Singleton<GameSystem>.Instance.IsGameOver() ){ return; }

		switch( m_State )
		{
		case STATE.COOL_TIME_INIT:
			m_Time = 0f;
			m_Image.sprite = ResourceManager.Instance.GetMapGimicSprite( 6 );
			m_Image.color = Color.black;
			m_CoolTimeText.text = ((int)m_Duration - 1).ToString();
			m_CoolTimeText.gameObject.SetActive( true );
			m_Image.gameObject.SetActive( true );
			this.ChangeState( STATE.COOL_TIME_LOOP );
			break;

		case STATE.COOL_TIME_LOOP:
			{
				m_Time += Time.deltaTime;
				// With duration 4, elapsed time 1.2 shows (int)2.8 = 2, and the loop ends at 3
				// seconds, before the text could show 0.
				if( m_Time >= (m_Duration - 1) )
				{
					m_Time = m_Duration;
					this.ChangeState( STATE.WAITING_INIT );
					m_CoolTimeText.gameObject.SetActive( false );
					m_Image.sprite = ResourceManager.Instance.GetMapGimicSprite( 6 );
					m_Image.color = Color.white;
					// The finish sound plays only when the duration is non-zero.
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

		// Clears the beat-gimmick state of the piece the rock stands on, then goes straight to the
		// fall, so ANIMATION_LOOP is never entered.
		case STATE.ANIMATION_INIT:
			{
				MapPieceStateData state = ViewControllerManager.Instance.
					MapViewController.GetMapPieceObject( m_CurrentPoint ).GetStateData();
				state.BeatGimicReset();
				m_Image.sprite = ResourceManager.Instance.GetMapGimicSprite( 6, 2 );
				m_Image.SetNativeSize();
				Singleton<SoundManager>.Instance.PlaySE( SOUNDLIST.SE_24_ETC_TRAP, 0.5f );
				this.ChangeState( STATE.ANIMATION_FALL_INIT );
			}
			break;

		case STATE.ANIMATION_FALL_INIT:
			// The start velocity is negative along the downward direction, so the rock first hops
			// up; at a frame ratio of 1 it gains 50 per frame, so after 4 frames (-200 + 4×50 = 0)
			// it starts falling.
			m_MoveVelocity = - 200f;
			// The target is the row below; a higher row index lies lower on screen, which is why
			// arrival is tested with <=.
			m_EndPosition = ViewControllerManager.Instance.
				MapViewController.GetMapPiecePosition(
					m_CurrentPoint.x,
					m_CurrentPoint.y + 1 );
			Singleton<SoundManager>.Instance.PlaySE( SOUNDLIST.SE_26_ROCK_FALL, 0.5f );
			this.ChangeState( STATE.ANIMATION_FALL_LOOP );
			break;

		case STATE.ANIMATION_FALL_LOOP:
			// The step is computed every frame, but it is applied only while the rock is still
			// above its target.
			m_MoveDeltaVector = m_MoveVelocity * m_MoveDirectionVector * Time.smoothDeltaTime;
			m_MoveVelocity += 50f * Singleton<GameSystem>.Instance.GetTargetFrameRatio();

			// On arrival the rock moves to the next row and hits NPCs there. Over empty ground it
			// extends the target by one row. Over ground it snaps into place and re-enters
			// FALL_INIT, which resets the velocity to -200 and replays the sound, so it bounces
			// and keeps falling.
			if( m_CacheTransform.localPosition.y <= m_EndPosition.y )
			{
				m_CurrentPoint.y ++;
				this.CheckHitNpc( m_CurrentPoint );
				// Row 4 or beyond ends the fall before any map piece on that row is looked up.
				if( m_CurrentPoint.y >= 4 )
				{
					this.ChangeState( STATE.ANIMATION_BROKEN_INIT );
					break;
				}

				MapPieceStateData state = ViewControllerManager.Instance.
					MapViewController.GetMapPieceObject( m_CurrentPoint ).GetStateData();
				if( !state.IsExistGround )
				{
					m_EndPosition = ViewControllerManager.Instance.
						MapViewController.GetMapPiecePosition(
							m_CurrentPoint.x,
							m_CurrentPoint.y + 1 );
				}
				else
				{
					this.ChangeState( STATE.ANIMATION_FALL_INIT );
					m_CacheTransform.localPosition = m_EndPosition;
					return;
				}
			}
			else
			{
				m_CacheTransform.localPosition += m_MoveDeltaVector;
			}

			break;

		// Hiding the object makes IsAvailable true, and NONE leaves Update with nothing to do.
		case STATE.ANIMATION_BROKEN_INIT:
			this.gameObject.SetActive( false );
			this.ChangeState( STATE.NONE );
			ViewControllerManager.Instance.MapGimicBeatViewController.SubCount();
			ViewControllerManager.Instance.MapViewController.DeployBeatGimic( true );
			break;

		case STATE.ANIMATION_BROKEN_LOOP:
			break;
		}
	}

	/// <summary>
	/// Tests both the NPC's logical point and the point of its screen position, so an NPC moving
	/// between pieces is still hit; an NPC that matches both gets StartDeadAnimation twice.
	/// </summary>
	private void CheckHitNpc( IntVector2 pt )
	{
		MapViewController mapViewController = ViewControllerManager.Instance.MapViewController;
		NpcViewController npcViewController = ViewControllerManager.Instance.NpcViewController;
		for( int i = 0; i < npcViewController.GetNpcObjectLength(); ++ i )
		{
			NpcObject npc = npcViewController.GetNpcObject( i );
			IntVector2 npcPoint = npc.GetPoint();
			IntVector2 npcMapPoint = mapViewController.GetMapPoint( npc.GetPosition() );

			if( npcPoint.x == pt.x &&
				npcPoint.y == pt.y )
			{
				npc.StartDeadAnimation( 6 );
			}

			if( npcMapPoint.x == pt.x &&
				npcMapPoint.y == pt.y )
			{
				npc.StartDeadAnimation( 6 );
			}
		}
	}

	public void StartAnimation()
	{
		this.ChangeState( STATE.ANIMATION_INIT );
	}

	public bool IsWaiting()
	{
		return m_State == STATE.WAITING_LOOP;
	}

	public bool IsAnimation()
	{
		// The broken states are excluded, so the rock stops counting as animating once the fall
		// ends.
		bool isAnimation =
			m_State == STATE.ANIMATION_INIT ||
			m_State == STATE.ANIMATION_LOOP ||
			m_State == STATE.ANIMATION_FALL_INIT ||
			m_State == STATE.ANIMATION_FALL_LOOP;
		return isAnimation;
	}

	public bool IsAvailable()
	{
		// An inactive rock counts as free for reuse.
		return !this.gameObject.activeSelf;
	}

	private void ChangeState( STATE state )
	{
		m_State = state;
	}
}
