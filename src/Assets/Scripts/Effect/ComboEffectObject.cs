/*
 * Shows a floating combo counter: StartAnimation sets the text and a path 40 units upward, and
 * Update then moves and pulses the object for about one second before deactivating it. Init must
 * run first because it caches the transform that StartAnimation and Update use.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class ComboEffectObject : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Text m_ComboText = default;

    private Transform m_ThisTransform;

    private Vector3 m_StartPosition = Vector3.zero;
    private Vector3 m_EndPosition = Vector3.zero;

    public enum STATE
    {
        NONE,
        EFFECT_INIT,
        EFFECT_LOOP,
    }
    private STATE m_State = STATE.NONE;

    private float m_EffectRatio = 0.0f;

    public void Init()
    {
        m_ThisTransform = this.transform;
        m_ComboText.text = "Combo";

        m_EffectRatio = 0.0f;
        m_StartPosition = Vector3.zero;
        m_EndPosition = Vector3.zero;
        gameObject.SetActive( false );

        ChangeState( STATE.NONE );
    }

    void Update()
    {
        switch( m_State )
        {
            // Resetting the ratio here rather than in StartAnimation delays the motion by one
            // frame.
            case STATE.EFFECT_INIT:
                m_EffectRatio = 0.0f;
                ChangeState( STATE.EFFECT_LOOP );
                break;

            case STATE.EFFECT_LOOP:
                m_EffectRatio += Time.deltaTime;
                // Clamped to 1 so the last frame still applies the end position and scale before
                // the object is deactivated.
                if( m_EffectRatio >= 1.0f )
                {
                    m_EffectRatio = 1.0f;
                    ChangeState( STATE.NONE );
                    gameObject.SetActive( false );
                }
                m_ThisTransform.localPosition = Util.Lerp.Linear( m_EffectRatio, m_StartPosition, m_EndPosition );

                // The angle runs from 0 to 720 degrees, so the sine passes through two full cycles
                // between -1 and 1 over the effect; at ratio 0.125 the angle is 90 and the sine is
                // 1.
                float wk_Angle = Util.Lerp.Linear( m_EffectRatio, 0.0f, 360.0f ) * 2.0f;
                float wk_Sin = Mathf.Sin( Mathf.Deg2Rad * wk_Angle );
                m_ThisTransform.localScale = Util.Lerp.Linear( wk_Sin, Vector3.one, Vector3.one * 1.1f);

                break;
        }
        return;
    }

    public void StartAnimation( int combo, Vector3 position )
    {
        m_ComboText.text = string.Format( "X{0}", combo + 1 );    // Comboは１から

        m_StartPosition = position;
        m_EndPosition = position + new Vector3( 0.0f, 40.0f, 0.0f );

        m_ThisTransform.localPosition = m_StartPosition;

        gameObject.SetActive( true );

        ChangeState( STATE.EFFECT_INIT );

        return;
    }

    /// <summary>
    /// Also returns true before any animation has started, since Init leaves the state at NONE.
    /// </summary>
    public bool IsFinished()
    {
        if( m_State != STATE.NONE )
        {
            return false;
        }

        return true;
    }

    private void ChangeState( STATE state )
    {
        m_State = state;
        return;
    }
}
