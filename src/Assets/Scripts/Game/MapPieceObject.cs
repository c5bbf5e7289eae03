/*
 * Shows one map cell, keeping its MapPieceStateData and fading its ground image in or out over one
 * second. StartAppear or StartDisappear only sets the state; Update then advances the fade each
 * frame. SetBlock shows the image only when the cell has ground.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapPieceObject : MonoBehaviour {
	[SerializeField]
	private Image m_Image;

	public enum STATE {
		NONE,
		
		APPEAR_INIT,
		APPEAR_LOOP,
		
		DISAPPEAR_INIT,
		DISAPPEAR_LOOP,
	}

	private MapPieceStateData m_StateData;
	private STATE m_State;
	private float m_Ratio;

	public void Init( MapPieceStateData stateData )
	{
		m_StateData = stateData;
		this.ChangeState( STATE.NONE );
	}

	public void SetBlock()
	{
		m_Image.gameObject.SetActive( m_StateData.IsExistGround );
		if( !m_StateData.IsExistGround )
		{
			return;
		}

		// The offsets make the image 138 units wide and 32 tall, and it is then placed 100 units
		// below the piece's origin.
		float blockSize = 69f;
		m_Image.rectTransform.offsetMin = new Vector2( -blockSize, -16f );
		m_Image.rectTransform.offsetMax = new Vector2( blockSize, 16f );
		m_Image.transform.localPosition = new Vector3( 0f, -100f, 0f );
	}
	
	public void StartAppear()
	{
		this.ChangeState( STATE.APPEAR_INIT );
	}
	
	public void StartDisappear()
	{
		this.ChangeState( STATE.DISAPPEAR_INIT );
	}
	
	private void ChangeState( STATE state )
	{
		m_State = state;
	}
	
	private void Update()
	{
		switch( m_State )
		{
		case STATE.APPEAR_INIT:
			m_Ratio = 0f;
			this.ChangeState( STATE.APPEAR_LOOP );
			break;
			
		case STATE.APPEAR_LOOP:
			m_Ratio += Time.deltaTime;
			// The ratio grows by elapsed seconds, so a fade always lasts about one second. It is
			// clamped to 1 so the final alpha is exactly 1, or 0 when disappearing.
			if( m_Ratio >= 1f )
			{
				m_Ratio = 1f;
				this.ChangeState( STATE.NONE );
			}

			Color colorAppear = m_Image.color;
			colorAppear.a = Util.Lerp.Linear( m_Ratio, 0f, 1f );
			m_Image.color = colorAppear;
			break;
			
		case STATE.DISAPPEAR_INIT:
			m_Ratio = 0f;
			this.ChangeState( STATE.DISAPPEAR_LOOP );
			break;
			
		case STATE.DISAPPEAR_LOOP:
			m_Ratio += Time.deltaTime;
			if( m_Ratio >= 1f )
			{
				m_Ratio = 1f;
				this.ChangeState( STATE.NONE );
			}
			
			Color colorDisappear = m_Image.color;
			// The alpha is rebuilt from the ratio rather than the current alpha, so a disappear
			// started mid-appear jumps to full alpha first.
			colorDisappear.a = Util.Lerp.Linear( m_Ratio, 1f, 0f );
			m_Image.color = colorDisappear;
			break;
		}
	}

	public MapPieceStateData GetStateData()
	{
		return m_StateData;
	}

	public void SetPosition( Vector3 localPosition )
	{
		this.transform.localPosition = localPosition;
	}

	public void SetActiveObject( bool active )
	{
		this.gameObject.SetActive( active );
	}
}
