/*
 * Pool of MapGimicBeatObject slots for triggered gimmicks. SetBeat puts a gimmick in the first
 * free slot and records the slot index and gimmick id on the target map piece's state data, so
 * GetBeat can later find the slot from a cell. m_BeatObjectCount counts placements and drops only
 * through SubCount.
 */
using UnityEngine;

public class MapGimicBeatViewController : MonoBehaviour
{
	[SerializeField]
	MapGimicBeatObject[]		m_BeatObjects;

	int		m_BeatObjectCount;

	//	初期化
	public	void	Init()
	{
		m_BeatObjectCount = 0;

		for( int i = 0; i < m_BeatObjects.Length; i ++ )
		{
			m_BeatObjects [i].Init ();
		}
	}

	//	着火する
	public	void	SetBeat(int gimicId,IntVector2 pt,bool isEnableCoolTime)
	{
		MapPieceStateData	mapPieceStateData = Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPieceObject (pt).GetStateData ();
		for( int i = 0; i < m_BeatObjects.Length; i ++ )
		{
			// If no slot is free, nothing is placed, the piece's state data is left as it was, and
			// the count stays the same.
			if (m_BeatObjects [i].IsAvailable ())
			{
				m_BeatObjects [i].Init ();
				m_BeatObjects [i].SetBeat (gimicId, pt, isEnableCoolTime);
				mapPieceStateData.MapGimicBeatObjectId = i;
				mapPieceStateData.GimicBeatId = gimicId;
				m_BeatObjectCount++;
				break;
			}
		}
	}
	//	ビートギミックオブジェクトの取得
	public	MapGimicBeatObject	GetBeat(IntVector2 pt)
	{
		MapPieceStateData		mapPieceStateData = Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPieceObject(pt).GetStateData();
		// Uses whatever index the piece recorded last, without checking it against the slot's
		// current gimmick.
		return m_BeatObjects [mapPieceStateData.MapGimicBeatObjectId];
	}

	//	ビートギミックオブジェクト数の取得
	public	int		GetBeatObjectCount()
	{
		return m_BeatObjectCount;
	}
	//	ビートギミックオブジェクトの減算
	public	void	SubCount()
	{
		m_BeatObjectCount--;
	}
}
