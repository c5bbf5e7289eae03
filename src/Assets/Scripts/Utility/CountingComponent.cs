/*
 * Animates a number in a Text by moving the shown value toward a target by a random step each
 * frame. SetNum and SetNumAdd only change the target, while SetNumNotCounting jumps straight to
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.CompilerServices;

public class CountingComponent : MonoBehaviour
{
    [SerializeField]
    private Text m_Text = default;

    public int Min = 0;
    public int Max = 100;

    private int m_CurrentNum = 0;
    private int m_NextNum = 0;

    void Update()
    {
        if( m_CurrentNum == m_NextNum )
        {
            return;
        }

        if( m_CurrentNum < m_NextNum )
        {
            // Random.Range with ints excludes Max, so with the defaults each frame adds 0 to 99
            // and a step of 0 can occur; overshoot is clamped to the target, so 980 plus 50 toward
            // 1000 ends at 1000.
            m_CurrentNum += Random.Range( Min, Max );
            if( m_CurrentNum > m_NextNum )
            {
                m_CurrentNum = m_NextNum;
            }
        }
        else
        {
            m_CurrentNum -= Random.Range( Min, Max );
            if( m_CurrentNum < m_NextNum )
            {
                m_CurrentNum = m_NextNum;
            }
        }

        UpdateNum( m_CurrentNum );
    }

    // 数値を即座に変更(加算ではない)
    public void SetNumNotCounting( int num )
    {
        m_NextNum = num;
        m_CurrentNum = num;

        UpdateNum( m_CurrentNum );
    }

    public void SetNum( int num )
    {
        m_NextNum = num;
        return;
    }

    public void SetNumAdd( int num )
    {
        // Adds to the pending target rather than the shown value, so two quick calls of +10
        // starting from 0 aim at 20.
        m_NextNum = m_NextNum + num;
        return;
    }

    public void UpdateNum( int num )
    {
        m_Text.text = num.ToString();
    }
}
