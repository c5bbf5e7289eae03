/*
 * One result row: Setup writes the label and hands the number to a ValueCountingObject, whose
 * counting state IsFinishCounting relays. Init must run first to clear the new-record state.
 * SetNewRecord latches, so after a true call later false calls are ignored. While latched, Update
 * blinks the badge between two sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultListObject : MonoBehaviour {

	[SerializeField]
	private Sprite[] m_NewRecordSprites;

	[SerializeField]
	private Image m_NewRecord;

	[SerializeField]
	private Text m_TextParam;

	[SerializeField]
	private ValueCountingObject m_Value;

	private bool m_IsNewRecord;
	private float m_AnimationFrame;
	private int m_AnimationIndex;

	public void Init(){
		m_IsNewRecord = false;
		m_AnimationFrame = 0.0f;
		m_AnimationIndex = 0;
		m_NewRecord.gameObject.SetActive (false);
		m_Value.Init ();
	}

	public void Setup( string param, int value ){
		m_TextParam.text = param;
		m_Value.SetValue( value );
	}

	public void SetNewRecord( bool isNewRecord ){
		if (m_IsNewRecord == true) {
			return;
		}
		m_IsNewRecord = isNewRecord;
		m_NewRecord.gameObject.SetActive (m_IsNewRecord);
	}

	public bool IsFinishCounting(){
		return m_Value.IsFinishCounting ();
	}

	void Update(){
		// Newが点滅
		if (m_IsNewRecord == true) {
			m_AnimationFrame += Singleton<GameSystem>.Instance.GetAnimationFrameRate();
			// The frame grows by the system animation rate each frame, and its integer part mod 2
			// picks the sprite: below 1 uses entry 0 and from 1 to 2 uses entry 1, so the array
			// needs at least two sprites.
			m_AnimationIndex = (int)m_AnimationFrame % 2;
			if( m_AnimationFrame >= 2.0f ){
				m_AnimationFrame = 0.0f;
			}
			m_NewRecord.sprite = m_NewRecordSprites[ m_AnimationIndex ];
			m_NewRecord.SetNativeSize ();
		}
	}

}
