/*
 * Slides map backgrounds horizontally using two RawImages in turn: one is on screen while the
 * other waits to the right. LoadMapBackground writes the next texture into the image chosen by the
 * parity of m_ChangeCount and then bumps the count. StartAnimation slides that image in over two
 * seconds while the other slides out to the left. Callers poll IsFinished to learn when the slide
 * has ended.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapBackGroundViewController : MonoBehaviour
{
	public	enum	STATE{
		NONE,
		CHANGE_INIT,
		CHANGE_LOOP,
	}

	[SerializeField]
	private	RawImage	m_Image1;
	[SerializeField]
	private	RawImage	m_Image2;


	private	STATE	m_State;
	private	float	m_Ratio;
	private	int		m_ChangeCount;


	//	位置
	private	readonly	Vector3	START_POSITION = new Vector3(1920.0f, -235.0f, 0.0f);
	private	readonly	Vector3	SHOW_POSITION  = new Vector3(0.0f, -235.0f, 0.0f);
	private	readonly	Vector3	END_POSITION   = new Vector3(-1920.0f, -235.0f, 0.0f);

	public	void	Init()
	{
		// m_Image1 starts shown and m_Image2 waits at the right, and the first load (count 0) goes
		// into m_Image1.
		m_ChangeCount = 0;

		this.ChangeState (STATE.NONE);
		m_Image1.rectTransform.anchoredPosition = SHOW_POSITION;
		m_Image2.rectTransform.anchoredPosition = START_POSITION;
	}

	//	マップ背景を読み込む
	public	void	LoadMapBackground()
	{
        //  現在の全体ステージ数を取得
		int curTotalStageNum = Singleton<StageManager>.Instance.GetCurrentTotalStageNum();

        //  全体ステージ数からマップ背景の周期を計算
		int mapNum = ((curTotalStageNum - 1) % 6) + 1;

        //  背景を読み込む処理
		if( m_ChangeCount % 2 == 0 ) {
			// mapNum cycles from 1 to 6: stage 6 gives 6 and stage 7 gives 1. An even count loads
			// into m_Image1 and an odd count into m_Image2, and after the increment Update reads
			// the parity to know which image is new.
			m_Image1.texture = (Texture)Singleton<ResourceManager> .Instance.LoadMapTexture (mapNum);
		}else {
			m_Image2.texture = (Texture)Singleton<ResourceManager> .Instance.LoadMapTexture (mapNum);
		}
		m_ChangeCount ++;
	}

	//	演出開始する
	public	void	StartAnimation()
	{
		this.ChangeState (STATE.CHANGE_INIT);
	}

	//	状態を変更する
	private	void	ChangeState( STATE state )
	{
		m_State = state;
	}

	//	更新
	void Update()
	{
		switch( m_State )
		{
			case STATE.CHANGE_INIT:
				m_Ratio = 0.0f;
				this.ChangeState (STATE.CHANGE_LOOP);
				break;

			case STATE.CHANGE_LOOP:
				// Adds half of deltaTime per frame, so the slide lasts two seconds; the clamp
				// makes the last frame land exactly on the target positions.
				m_Ratio += Time.deltaTime * 0.5f;
				if (m_Ratio >= 1.0f) {
					m_Ratio = 1.0f;
					this.ChangeState (STATE.NONE);
				}

				// An odd count means the last load went into m_Image1, so m_Image1 enters from the
				// right and m_Image2 leaves to the left; an even count is the reverse.
				if (m_ChangeCount % 2 == 0) {
					m_Image1.rectTransform.anchoredPosition = Util.Lerp.Linear (m_Ratio, SHOW_POSITION, END_POSITION);
					m_Image2.rectTransform.anchoredPosition = Util.Lerp.Linear (m_Ratio, START_POSITION, SHOW_POSITION);
				} else {
					m_Image1.rectTransform.anchoredPosition = Util.Lerp.Linear (m_Ratio, START_POSITION, SHOW_POSITION);
					m_Image2.rectTransform.anchoredPosition = Util.Lerp.Linear (m_Ratio, SHOW_POSITION, END_POSITION);
				}
				break;
		}
	}

	//	終了したかどうか
	public	bool	IsFinished()
	{
		// Also true before any animation has started; false from StartAnimation until the slide
		// completes.
		return m_State == STATE.NONE;
	}
}
