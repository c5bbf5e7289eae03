using UnityEngine;
using System.Runtime.CompilerServices;

public class ComboViewController : MonoBehaviour
{
    [SerializeField]
    private ComboEffectObject[] m_ComboEffectObject = default;

    private float m_ElapseTime = 0.0f;
    private int m_ComboCount = 0;
    private int m_ComboDuration = 0;

    public void Init()
    {

        for( int i=0; i<m_ComboEffectObject.Length; i++ )
        {
            m_ComboEffectObject[i].Init();
        }

        m_ComboCount = 0;
        m_ElapseTime = 0;
        
        m_ComboDuration = MasterData.GameDefines.GetByKey("KEY_COMBO_DURATION");
        if (m_ComboDuration <= 0)
        {
            m_ComboDuration = 2;
        }

        return;
    }

    void Update()
    {
        if( m_ComboCount >= 1 )
        {
            m_ElapseTime += Time.deltaTime;
            if( m_ElapseTime >= m_ComboDuration )
            {
                if( m_ComboCount >= 2 )
                {
                    if (Singleton<GameSystem>.Instance.IsTutorial == true)
                    {
                        m_ElapseTime = 0.0f;
                        m_ComboCount = 0;
                        return;
                    }

                    Singleton<GameSystem>.Instance.GetGameRecordData().AddTotalComboCount(); // 今プレイのコンボ
                    Singleton<GameSystem>.Instance.GetUserRecordData().AddComboPlayCount();   // stage回目のコンボ

#if UNITY_IOS || UNITY_EDITOR
					// GameCenter 20 , 100 回コンボ
					Singleton<GameCenterManager>.Instance.SendComboNumAchievement( m_ComboCount - 1 );
					Singleton<GameCenterManager>.Instance.SendTotalComboAchievement( Singleton<GameSystem>.Instance.GetUserRecordData().TotalComboPlayCount );

					// GameCenter 最大コンボ回数超えた場合は更新.
                    Singleton<GameSystem>.Instance.GetUserRecordData().SetMaxCombo( m_ComboCount );
#endif
                }

                m_ElapseTime = 0.0f;
                m_ComboCount = 0;
            }
        }
    }

    public int GetCurrentComboNum()
    {
      return  m_ComboCount;
    }

    public void StartAnimation( Vector3 position )
    {
        for( int i=0; i<m_ComboEffectObject.Length; i++ )
        {
            if( m_ComboEffectObject[ i ].IsFinished() == true )
            {
                m_ComboCount++;
                m_ElapseTime = 0.0f;

                if (m_ComboCount >= 2)
                {
                    m_ComboEffectObject[i].StartAnimation(m_ComboCount - 1,    // ComboCountは２から
                      position + new Vector3(60.0f, 50.0f, 0));
                }

                break;
            }
        }

        return;
    }

    public bool IsFinished()
    {
        for( int i=0; i<m_ComboEffectObject.Length; i++ )
        {
            if( m_ComboEffectObject[i].IsFinished() == false )
            {
                return false;
            }
        }

        return true;
    }
}
