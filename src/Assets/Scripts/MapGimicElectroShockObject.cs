using UnityEngine;
using UnityEngine.UI;
using Constant;

public class MapGimicElectroShockObject : MonoBehaviour
{
	[SerializeField]
	private Image		m_Image;
	[SerializeField]
	private Image		m_EffectImage;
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
	private Vector3			m_StartPosition;
	private Vector3			m_EndPosition;
	private float			m_AnimationFrame;
	private int				m_AnimationIndex;
	private int				m_PrevAnimationIndex;

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init( IntVector2 pt , bool isEnableCoolTime )
	{
		m_Image.gameObject.SetActive( false );
		m_CoolTimeText.gameObject.SetActive( false );
		m_EffectImage.gameObject.SetActive( false );

		m_CurrentPoint = pt;

		// 位置初期化
		transform.localPosition = Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPiecePosition( pt );

		// 画像
		m_Image.color = Color.white;
		m_Image.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite( ( int )Constant.Manager.MapGimick.TYPE.ELECTRO_SHOCK );
		m_Image.SetNativeSize();
		m_Image.transform.localPosition = new Vector3( 0f , 20f , 0f );

		m_CoolTimeText.color = Color.white;
		m_CoolTimeText.transform.localPosition = new Vector3( 0f , -60f , 0f );

		m_Duration = MasterData.Gimics.Get( ( int )Constant.Manager.MapGimick.TYPE.ELECTRO_SHOCK ).cool_time +1;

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
		if( Singleton<GameSystem>.Instance.IsGameOver() ) {
			return;
		}

#if UNITY_EDITOR
		if(Input.GetKeyDown(KeyCode.Space)){
			StartAnimation();
		}
#endif

		switch( m_State ) {
			case STATE.COOL_TIME_INIT:
				m_Time = 0.0f;
				m_Image.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite( ( int )Constant.Manager.MapGimick.TYPE.ELECTRO_SHOCK );
				m_Image.color  = Color.black;
				m_CoolTimeText.text = ( ( int )m_Duration - 1 ).ToString();
				m_CoolTimeText.gameObject.SetActive( true );
				m_Image.gameObject.SetActive( true );

				ChangeState( STATE.COOL_TIME_LOOP );
				break;
			case STATE.COOL_TIME_LOOP:
				m_Time += Time.deltaTime;

				if( m_Time >= ( m_Duration - 1 ) ) {
					m_Time = m_Duration;

					ChangeState( STATE.WAITING_INIT );
					m_CoolTimeText.gameObject.SetActive( false );
					m_Image.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite( ( int )Constant.Manager.MapGimick.TYPE.ELECTRO_SHOCK );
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
				m_AnimationFrame		= 0.0f;
				m_AnimationIndex		= 0;
				m_PrevAnimationIndex	= 0;
				m_Image.gameObject.SetActive( true );

				ChangeState( STATE.WAITING_LOOP );
				break;
			case STATE.WAITING_LOOP:
				m_AnimationFrame += Singleton<GameSystem>.Instance.GetAnimationFrameRate();
				m_PrevAnimationIndex = m_AnimationIndex;
				m_AnimationIndex = ( 1 + ( int )m_AnimationFrame % 2 );

				if( ( m_AnimationIndex - m_PrevAnimationIndex ) == 0 ) {
					break;
				}

				m_Image.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite((int)Constant.Manager.MapGimick.TYPE.ELECTRO_SHOCK  , m_AnimationIndex );
				break;
			case STATE.ANIMATION_INIT:
				m_Time				= 0.0f;
				m_StartPosition		= Vector3.zero;
				m_EndPosition		= Vector3.zero;
				int npcObjectIndex = GetChain( 3 , m_CurrentPoint );
				if(npcObjectIndex != -1){
					NpcObject npcObject = Singleton<ViewControllerManager>.Instance.NpcViewController.GetNpcObject( npcObjectIndex ); 
					m_EffectImage.gameObject.SetActive( true );
					m_StartPosition = transform.position;
					m_EndPosition   = npcObject.transform.position;
					ChangeState( STATE.ANIMATION_LOOP );
				}else{
					gameObject.SetActive( false );
					ChangeState( STATE.NONE );

					MapPieceStateData mapPieceState = Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPieceObject( m_CurrentPoint ).GetStateData();
					mapPieceState.BeatGimicReset();
					Singleton<ViewControllerManager>.Instance.MapGimicBeatViewController.SubCount();

					Singleton<ViewControllerManager>.Instance.MapViewController.DeployBeatGimic( true );
					m_EffectImage.gameObject.SetActive( false );
				}
				Singleton<SoundManager>.Instance.PlaySE( SOUNDLIST.SE_23_ELECTRO_SHOCK , 0.5f );
				break;
			case STATE.ANIMATION_LOOP:
				m_Time += Time.deltaTime*10; 
				
				if( m_Time >= 1.0f ) {
					m_Time = 1.0f;
					ChangeState( STATE.ANIMATION_INIT );
				}

				m_EffectImage.transform.position = Util.Lerp.Linear( m_Time , m_StartPosition , m_EndPosition );
				break;
		}
	}

	public int GetChain( int area, IntVector2 pt){
		MapViewController	 mapViewController = Singleton<ViewControllerManager>.Instance.MapViewController;
		NpcViewController	 npcViewController = Singleton<ViewControllerManager>.Instance.NpcViewController;

		int max = area / 2;
		for( int j = 0; j < npcViewController.GetNpcObjectLength(); j++ ) {
			NpcObject npc = npcViewController.GetNpcObject( j );
			if( npc.IsFinishedAllAction() ) {
				continue;
			}
			if(npc.IsDead()){
				continue;
			}
			if( npc.IsEffectDamage() == false ) {
				continue;
			}

			IntVector2 npcPoint    = npc.GetPoint();
			IntVector2 npcMapPoint = mapViewController.GetMapPoint( npc.GetPosition() );
			for( int i = -max; i <= max; i++ ) {
				for( int k = -max; k <= max; k++ ) {
					int x = pt.x + i;
					int y = pt.y + k;
					if( mapViewController.IsOutOfRangeArray( x , y ) ) {
						continue;
					}
					if( npcPoint.x == x && npcPoint.y == y ) {
						npc.StartDeadAnimation( ( int )Constant.Manager.MapGimick.TYPE.ELECTRO_SHOCK );
						return j;
					}

					if( npcMapPoint.x == x && npcMapPoint.y == y ) {
						npc.StartDeadAnimation( ( int )Constant.Manager.MapGimick.TYPE.ELECTRO_SHOCK );
						return j;
					}
				}
			}

		}
		return -1;
	}

	/// <summary>
	/// アニメーション再生開始.
	/// </summary>
	public void StartAnimation()
	{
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
