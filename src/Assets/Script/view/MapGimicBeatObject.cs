/*
 * One slot that can show a single triggered map gimmick. It holds six serialized effect objects,
 * and SetBeat activates at most one of them. The gimmick id given to SetBeat (2 to 7) picks the
 * effect and is kept in m_GimicId. StartAnimation, IsWaiting and IsAnimation forward to that same
 * effect. The slot counts as free only while all six effect objects are inactive, and
 * MapGimicBeatViewController uses this to pick a slot.
 */
using UnityEngine;

public class MapGimicBeatObject : MonoBehaviour 
{
	[SerializeField]
	MapGimicBombObject	m_BombObject;
	[SerializeField]
	MapGimicMineObject	m_MineObject;
	[SerializeField]
	MapGimicDynamiteObject	m_DynamiteObject;
	[SerializeField]
	MapGimicElectroShockObject	m_ElectroShockObject;
	[SerializeField]
	MapGimicRockFallObject	m_RockFallObject;
	[SerializeField]
	MapGimicWaterFallObject	m_WaterFallObject;

	/// <summary>
	/// Id from the last SetBeat; Init does not reset it, so GetGimicId still returns the previous
	/// id after Init.
	/// </summary>
	int		m_GimicId;

	//	初期化
	public	void Init()
	{
		//	全てのギミックを非アクティブにする
		m_BombObject.gameObject.SetActive (false);
		m_MineObject.gameObject.SetActive (false);
		m_DynamiteObject.gameObject.SetActive (false);
		m_ElectroShockObject.gameObject.SetActive (false);
		m_RockFallObject.gameObject.SetActive (false);
		m_WaterFallObject.gameObject.SetActive (false);
	}

	//	ギミックIDを取得する
	public	int		GetGimicId()
	{
		return m_GimicId;
	}

	//	着火する
	public	void	SetBeat(int gimicId,IntVector2 pt,bool isEnableCoolTime)
	{
		// The id is stored even when no case matches. In that case no effect is activated, the
		// slot stays available, and the other methods do nothing or return false.
		m_GimicId = gimicId;
		switch(gimicId)
		{
			// Each matching effect is initialised with the cell and the cool-time flag before it
			// is activated.
			case	2:				//	ボム
				m_BombObject.Init (pt,isEnableCoolTime);
				m_BombObject.gameObject.SetActive (true);
				break;
			case	5:				//	地雷
				m_MineObject.Init (pt,isEnableCoolTime);
				m_MineObject.gameObject.SetActive (true);
				break;
			case	3:			//	ダイナマイト
				m_DynamiteObject.Init (pt,isEnableCoolTime);
				m_DynamiteObject.gameObject.SetActive (true);
				break;
			case	4:			//	ショック
				m_ElectroShockObject.Init (pt,isEnableCoolTime);
				m_ElectroShockObject.gameObject.SetActive (true);
				break;
			case	6:			//	岩落下
				m_RockFallObject.Init (pt,isEnableCoolTime);
				m_RockFallObject.gameObject.SetActive (true);
				break;
            case 7:       //  水落下
                m_WaterFallObject.Init(pt, isEnableCoolTime);
                m_WaterFallObject.gameObject.SetActive(true);
                break;
            }
	}

	//	演出を開始する
	public	void	StartAnimation()
	{
		// Dispatches on the id stored by SetBeat; an unmatched id does nothing.
		switch(m_GimicId)
		{
			case	2:				//	ボム
				m_BombObject.StartAnimation ();
				break;
			case	5:				//	地雷
				m_MineObject.StartAnimation ();
				break;
			case	3:			//	ダイナマイト
				m_DynamiteObject.StartAnimation ();
				break;
			case	4:			//	ショック
				m_ElectroShockObject.StartAnimation ();
				break;
			case	6:			//	岩落下
				m_RockFallObject.StartAnimation ();
				break;
            case 7:       //  水落下
					m_WaterFallObject.StartAnimation ();
					break;
		}
	}
	//	トリガー時に演出中待機になるか
	public	bool	IsWaiting()
	{
		// Forwards to the effect picked by the stored id; an id with no effect returns false.
		switch(m_GimicId)
		{
			case	2:				//	ボム
				return m_BombObject.IsWaiting ();
			case	5:				//	地雷
				return m_MineObject.IsWaiting ();
			case	3:			//	ダイナマイト
				return m_DynamiteObject.IsWaiting ();
			case	4:			//	ショック
				return m_ElectroShockObject.IsWaiting ();
			case	6:			//	岩落下
				return m_RockFallObject.IsWaiting ();
            case 7:       //  水落下
                    return m_WaterFallObject.IsWaiting();
                }
		return false;
	}
	//	演出中かどうか
	public	bool	IsAnimation()
	{
		// Uses the same dispatch as IsWaiting; an unmatched id reports no animation.
		switch(m_GimicId)
		{
			case	2:				//	ボム
				return m_BombObject.IsAnimation ();
			case	5:				//	地雷
				return m_MineObject.IsAnimation ();
			case	3:			//	ダイナマイト
				return m_DynamiteObject.IsAnimation ();
			case	4:			//	ショック
				return m_ElectroShockObject.IsAnimation ();
			case	6:			//	岩落下
				return m_RockFallObject.IsAnimation ();
            case 7:       //  水落下
                    return m_WaterFallObject.IsAnimation();
                }
		return false;
	}

	//	利用できるかどうか
	public	bool	IsAvailable()
	{
		// Free only when every effect object is inactive; an active effect, whether animating or
		// not, keeps the slot taken until its GameObject is deactivated.
		if( m_BombObject.gameObject.activeSelf )
		{
			return false;
		}
		if( m_MineObject.gameObject.activeSelf )
		{
			return false;
		}
		if( m_DynamiteObject.gameObject.activeSelf )
		{
			return false;
		}
		if( m_ElectroShockObject.gameObject.activeSelf )
		{
			return false;
		}
		if( m_RockFallObject.gameObject.activeSelf )
		{
			return false;
		}
        if (m_WaterFallObject.gameObject.activeSelf)
        {
            return false;
        }

        return true;

	}
}
