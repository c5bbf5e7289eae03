/*
 * Keeps a fixed pool of map gimmick objects and the guard column at x = 0, rows 0 to 3.
 * SetMapGimicObject takes the first free pool entry and records its index and gimmick id in the
 * map piece's state data. SetAddGuardPoint picks a stored target that GetAddGuardPosition and
 * SetGuard(int) then use, so it must be called first. Guard presence is saved to and loaded from
 * the game record's m_GuardList as 1 or 0 per row.
 */
using UnityEngine;

public class MapGimicViewController : MonoBehaviour
{
	[SerializeField]
	private MapGimicObject[] m_MapGimicObjects;

	private IntVector2 m_SetGuardPoint;

	public void Init()
	{
		for( int i = 0; i < m_MapGimicObjects.Length; ++ i )
		{
			m_MapGimicObjects[ i ].Init( 0 );
		}
	}
	
	public void AllDisappearOnly()
	{
		for( int i = 0; i < m_MapGimicObjects.Length; ++ i )
		{
			// Punch guards stay on the map; every other gimmick plays its disappear animation.
			if( m_MapGimicObjects[ i ].GetGimicId() != (int)MapGimicId.PUNCH_GUARD )
			{
				m_MapGimicObjects[ i ].StartDisappearOnlyAnimation();
			}
		}
	}
	
	public void SetMapGimicObject( IntVector2 pt, int gimicId )
	{
		MapPieceStateData stateData = ViewControllerManager.Instance.
			MapViewController.GetMapPieceObject( pt ).GetStateData();

		for( int i = 0; i < m_MapGimicObjects.Length; ++ i )
		{
			// If no entry is free, nothing is placed and the piece's state data is left unchanged.
			if( m_MapGimicObjects[ i ].IsAvailable() )
			{
				m_MapGimicObjects[ i ].Init( gimicId );
				m_MapGimicObjects[ i ].SetPoint( pt );
				m_MapGimicObjects[ i ].SetGimicObject();

				// The stored index is what DeleteGimicObject later takes; deleting only
				// deactivates the entry and leaves this state data as it is.
				stateData.MapGimicObjectId = i;
				stateData.GimicId = gimicId;
				break;
			}
		}
	}

	public void DeleteGimicObject( int index )
	{
		this.GetMapGimicObject( index ).gameObject.SetActive( false );
	}
	
	public MapGimicObject GetMapGimicObject( int index )
	{
		return m_MapGimicObjects[ index ];
	}

	/// <summary>
	/// Returns true only when all four guard rows hold a punch guard.
	/// </summary>
	public bool IsFullGuard()
	{
		IntVector2[] setPoints = new IntVector2[]
		{
			new IntVector2( 0, 0 ),
			new IntVector2( 0, 1 ),
			new IntVector2( 0, 2 ),
			new IntVector2( 0, 3 )
		};

		for( int i = 0; i < setPoints.Length; ++ i )
		{
			MapPieceObject mapPieceObject = ViewControllerManager.Instance.
				MapViewController.GetMapPieceObject( setPoints[ i ] );
			if( mapPieceObject.GetStateData().GimicId != (int)MapGimicId.PUNCH_GUARD )
			{
				return false;
			}
		}

		return true;
	}

	public void SetAddGuardPoint()
	{
		IntVector2[] setPoints = new IntVector2[]
		{
			new IntVector2( 0, 0 ),
			new IntVector2( 0, 1 ),
			new IntVector2( 0, 2 ),
			new IntVector2( 0, 3 )
		};

		// If any row has GimicId 0, random rows are retried until an empty one turns up, which
		// must happen. Otherwise any of the four may be picked, including an occupied one.
		bool isEmpty = false;
		for( int i = 0; i < setPoints.Length; ++ i )
		{
			MapPieceObject mapPieceObject = ViewControllerManager.Instance.
				MapViewController.GetMapPieceObject( setPoints[ i ] );
			if( mapPieceObject.GetStateData().GimicId == 0 )
			{
				isEmpty = true;
				break;
			}
		}

		if( !isEmpty )
		{
			int index = Random.Range( 0, setPoints.Length );
			m_SetGuardPoint = setPoints[ index ];
		}
		else
		{
			while( true )
			{
				int index = Random.Range( 0, setPoints.Length );
				MapPieceObject mapPieceObject = ViewControllerManager.Instance.
					MapViewController.GetMapPieceObject( setPoints[ index ] );
				if( mapPieceObject.GetStateData().GimicId == 0 )
				{
					m_SetGuardPoint = setPoints[ index ];
					break;
				}
			}
		}
	}
	
	public Vector3 GetAddGuardPosition()
	{
		return ViewControllerManager.Instance.MapViewController.GetMapPieceObject( m_SetGuardPoint ).transform.position;
	}
	
	public void SetGuard( int gimicId )
	{
		this.SetMapGimicObject( m_SetGuardPoint, gimicId );
	}
	
	public void SetGuard( IntVector2 pt, int gimicId )
	{
		this.SetMapGimicObject( pt, gimicId );
	}

	public void SetGuardForLoadGameData()
	{
		int heightMax = Singleton<GameSystem>.Instance.GetGameRecordData().m_GuardList.Length;
		for( int height = 0; height < heightMax; ++ height )
		{
			// The list index is the row; any non-zero entry places a punch guard at (0, row).
			if( Singleton<GameSystem>.Instance.GetGameRecordData().m_GuardList[ height ] != 0 )
			{
				this.SetGuard( new IntVector2( 0 , height ), (int)MapGimicId.PUNCH_GUARD );
			}
		}
	}

	public void SaveExistGuardInfo()
	{
		IntVector2[] setPoints = new IntVector2[]
		{
			new IntVector2( 0, 0 ),
			new IntVector2( 0, 1 ),
			new IntVector2( 0, 2 ),
			new IntVector2( 0, 3 )
		};
		
		for( int i = 0; i < setPoints.Length; ++ i )
		{
			// Each slot is cleared first, so rows without a guard end up 0; m_GuardList needs at
			// least four entries.
			Singleton<GameSystem>.Instance.GetGameRecordData().m_GuardList[ i ] = 0;
			MapPieceObject mapPieceObject = ViewControllerManager.Instance.
				MapViewController.GetMapPieceObject( setPoints[ i ] );
			if( mapPieceObject.GetStateData().GimicId == (int)MapGimicId.PUNCH_GUARD )
			{
				Singleton<GameSystem>.Instance.GetGameRecordData().m_GuardList[ i ] = 1;
			}
		}
	}
}
