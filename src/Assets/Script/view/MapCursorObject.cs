/*
 * Places a map cursor over a grid cell and decides whether a gimmick may be put there, tinting the
 * position marker green when allowed and red otherwise. Init must run first: it caches the
 * transform and the MapViewController that SetColor and GetUpMapId read, then hides the cursor
 * through ResetCursor. SetCursor moves the cursor to a cell and then runs SetColor, which stores
 * its verdict in m_IsPossibleSet. IsPossibleSetup reports that verdict only while the cursor
 * object is active, and SetCursorSelectInit chooses which overlay images show for the gimmick
 * being placed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapCursorObject : MonoBehaviour {	

	[SerializeField]
	Sprite[] m_Sprites;
	[SerializeField]
	Image	m_CurrentPositionImage;
	[SerializeField]
	Image	m_WidthImage;
	[SerializeField]
	Image	m_HeightImage;
	[SerializeField]
	Image	m_GimicImage;
	[SerializeField]
	Image	m_TargetImage;
	[SerializeField]
	Image	m_AreaWidthImage;
	[SerializeField]
	Image	m_AreaHeightImage;
	[SerializeField]
	Image	m_AreaImage;

	Transform	m_ThisTransform;
	MapViewController	m_MapViewController;
	Color		m_Color;

	/// <summary>
	/// Verdict of the most recent SetColor call; it starts each call as false and only becomes true
	/// on the paths that allow placement.
	/// </summary>
	bool		m_IsPossibleSet;

	//	初期化
	public	void Init() 
	{
		m_IsPossibleSet = false;
		m_ThisTransform = transform;
		m_MapViewController = Singleton<ViewControllerManager> .Instance.MapViewController;

		Color	tmpColor = m_GimicImage.color;
		tmpColor.a = 1.0f;
		m_GimicImage.color = tmpColor;
		ResetCursor ();

		m_GimicImage.gameObject.SetActive (false);
		m_TargetImage.gameObject.SetActive (false);
		m_WidthImage.gameObject.SetActive (true);
		m_HeightImage.gameObject.SetActive (true);
		m_CurrentPositionImage.gameObject.SetActive (true);
		// The width of 138 matches the per-cell width that SetSizeArea uses.
		m_HeightImage.rectTransform.sizeDelta = new Vector2 (138.0f, 2000.0f);
	}

	//	カーソルをセットする
	public	void SetCursor(IntVector2 point,int gimicId)
	{
		Vector3 pos = Singleton<ViewControllerManager> . Instance . MapViewController . GetMapPiecePosition (point);

		// Position must be set before SetColor, because SetColor's non-tutorial cell checks read
		// the cell from m_ThisTransform.localPosition rather than from point.
		this.SetPosition (pos);
		SetColor (point, gimicId);
	}
	//	位置をセットする
	public void SetPosition(Vector3 localPosition)
	{
		// Lets SetPosition work even when Init has not yet cached the transform.
		if (m_ThisTransform == null)
		{
			m_ThisTransform = transform;
		}
		m_ThisTransform.localPosition = localPosition;
	}
		
	/// <summary>
	/// Returns the GimicId of the cell one row lower in y than the cursor; for a cursor at (3,0), y
	/// becomes -1 and 0 is returned.
	/// </summary>
	public	int	GetUpMapId()
	{
		IntVector2 p = m_MapViewController.GetMapPoint (m_ThisTransform.localPosition);
		p.y--;
		if (p.y < 0)
		{
			return 0;
		}
		return m_MapViewController.GetMapPieceObject (p).GetStateData ().GimicId;
	}

	public	void ResetCursor()
	{
		ResetColor (m_CurrentPositionImage, Color.red);
		ResetColor (m_AreaWidthImage, Color.white);
		ResetColor (m_AreaHeightImage, Color.white);
		ResetColor (m_AreaImage, Color.white);
		m_AreaWidthImage.gameObject.SetActive (false);
		m_AreaHeightImage.gameObject.SetActive (false);
		m_AreaImage.gameObject.SetActive (false);
		SetActiveObject (false);
	}
	public	void	SetActiveObject(bool active)
	{
		this.gameObject.SetActive (active);
	}
	private	void	ResetColor(Image image,Color selectColor)
	{
		// Only selectColor is kept, with its alpha forced to 0.5; the image's previous colour is
		// discarded.
		Color	tmpColor = image.color;
		tmpColor = selectColor;
		tmpColor.a = 0.5f;
		image.color = tmpColor;
	}
	private	void	SetSizeArea(Image image,int x,int y)
	{
		// Each cell is 138 by 210; for example, 30 by 30 cells gives a size of 4140 by 6300.
		float	sx = 138.0f * (float)x;
		float	sy = 210.0f * (float)y;
		image.rectTransform.sizeDelta = new Vector2 (sx,sy);
	}

	public	void	SetCursorSelectInit(int useGimicId)
	{
		m_WidthImage.gameObject.SetActive (true);
		m_HeightImage.gameObject.SetActive (true);
		m_CurrentPositionImage.gameObject.SetActive (true);
		// Any ID not listed leaves the width, height and position images visible.
		switch(useGimicId)
		{
		case	401:		//	ジャンプ台
		case	404:	//	エリート草むら
		case	405:	//	牛乳エリア
		case	303:			//	ジャンプ台（車）
			m_WidthImage.gameObject.SetActive (false);
			m_HeightImage.gameObject.SetActive (false);
			m_CurrentPositionImage.gameObject.SetActive (false);
			ResetColor (m_CurrentPositionImage, Color.green);
			ResetColor (m_AreaImage, Color.green);
			SetSizeArea (m_AreaImage, 30, 30);
			m_AreaImage.gameObject.SetActive (true);
			break;
		case	402:		//	for文
			m_WidthImage.gameObject.SetActive (false);
			m_HeightImage.gameObject.SetActive (false);
			m_CurrentPositionImage.gameObject.SetActive (false);
			ResetColor (m_CurrentPositionImage, Color.green);
			ResetColor (m_AreaWidthImage, Color.green);

			m_AreaWidthImage.gameObject.SetActive (true);
			break;
		case	403:	//	壁追加
			m_WidthImage.gameObject.SetActive (false);
			m_HeightImage.gameObject.SetActive (false);
			m_CurrentPositionImage.gameObject.SetActive (false);
			ResetColor (m_CurrentPositionImage, Color.green);
			ResetColor (m_AreaHeightImage, Color.green);
			m_AreaHeightImage.gameObject.SetActive (true);
			break;
		}

	}

	/// <summary>
	/// These are the same IDs that SetCursorSelectInit handles; SetColor accepts them without any
	/// per-cell checks.
	/// </summary>
	private	bool	IsAreaGimic(int useGimicId)
	{
		switch(useGimicId)
		{
		case	401:		//	ジャンプ台
		case	404:	//	エリート草むら
		case	405:	//	牛乳
		case	303:			//	ジャンプ台（車）
			return true;
		case	402:		//	for文
			return true;
		case	403:	//	壁追加
			return true;
		}
		return false;
	}

	//	色変更処理
	private	void	SetColor(IntVector2 point, int useGimicId)
	{
		// Starts as red and not placeable, so every early return below leaves that result.
		m_IsPossibleSet = false;
		m_Color = Color.red;
		m_Color.a = 0.8f;
		m_CurrentPositionImage.color = m_Color;

		//	チュートリアルだったら
		if (Singleton<GameSystem> .Instance.IsTutorial)
		{
			// In the tutorial, only TutorialManager decides, and all other checks are skipped.
			bool	bResult = Singleton<TutorialManager> .Instance.IsPossibleSetGimic (point);
			if (bResult)
			{
				m_IsPossibleSet = true;
				m_Color = Color.green;
				m_Color.a = 0.8f;
				m_CurrentPositionImage.color = m_Color;
			}
			return;
		}
		if(IsAreaGimic(useGimicId))
		{
			// Area gimmicks are accepted while the marker stays red.
			m_IsPossibleSet = true;
			return;
		}
		MapPieceStateData mapPieceStateData = m_MapViewController.GetMapPieceObject(m_ThisTransform.localPosition).GetStateData();

		//	置けないマップの場合
		if(mapPieceStateData.MapId == 1002)	//	ボスマップ
		{
			return;
		}
		if(mapPieceStateData.MapId == 1001) //	ボスマップ
		{
			return;
		}
		//	ビートギミックが設置されている場合
		if (mapPieceStateData.GimicBeatId != 0)
		{
			return;
		}
		//	ギミックが設置されている場合
		if(mapPieceStateData.GimicId != 0)
		{
			return;
		}
		// For 101, a cell without ground still passes when the cell below it (y-1) has ground; for
		// example, (2,5) passes if (2,4) has ground. At y = 0 that lookup is skipped, and the
		// bottom-row check below rejects the cell.
		if( useGimicId != 101 )
		{
			//	地面がない場合
			if(mapPieceStateData.IsExistGround == false)
			{
				return;
			}
		}else{
			if (mapPieceStateData.IsExistGround == false)
			{
				IntVector2 p = new IntVector2 (point.x, point.y - 1);
				if (p.y >= 0 && m_MapViewController.GetMapPieceObject (p).GetStateData ().IsExistGround == false) {
					return;
				}
			}
		}
		//	最下層の場合
		if(mapPieceStateData.IsExistGround == false)
		{
			if (point.y == 0)
			{
				return;
			}
		}
		//	落下ギミックが置いてある場合
		if(mapPieceStateData.IsOnGimicDisappear)
		{
			return;
		}

		m_IsPossibleSet = true;
		m_Color = Color.green;
		m_Color.a = 0.8f;
		m_CurrentPositionImage.color = m_Color;
	}

	public	bool	IsPossibleSetup()
	{
		// After ResetCursor deactivates the object, this returns false whatever the flag holds.
		return (gameObject.activeSelf && m_IsPossibleSet);
	}
}
