/*
 * Shows an NPC gimmick sprite on a map object and hides it again. Init first hides the object; for
 * a nonzero id it reactivates it, stores the id and builds the image. StartAnimation hides the
 * whole object.
 */
using UnityEngine;

public class NpcGimicObject : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Image m_GimicImage;

    public enum STATE
    {
        NONE = 0,
        DESTROY_SHIELD_INIT,
        DESTROY_SHIELD_LOOP
    }
    private STATE m_State = STATE.NONE;
    
    // 実行までの時間
    private float m_Time = 0.0f;

    // ＮＰＣギミックＩＤ
    private int m_NpcGimicId = 0;

    //
    // 初期化
    //
    public void Init( int npcGimicId )
    {
        // Hiding first means an id of 0 leaves the object inactive.
        gameObject.SetActive( false );

        if( npcGimicId == 0 )
        {
            return;
        }

        gameObject.SetActive( true );

        m_NpcGimicId = npcGimicId;

        SetNpcGimicImage();
    }

    //
    // ＮＰＣギミック画像をセットする
    //
    private void SetNpcGimicImage()
    {
        m_GimicImage.gameObject.SetActive( false );

        if( m_NpcGimicId == 0 )
        {
            return;
        }

        m_GimicImage.sprite = Singleton<ResourceManager>.Instance.GetNpcGimicSprite( m_NpcGimicId );
        m_GimicImage.gameObject.SetActive( true );

        // Resetting the transform first keeps an earlier id's offset from carrying over when Init
        // is called again.
        m_GimicImage.transform.localPosition = Vector3.zero;
        m_GimicImage.transform.localRotation = Quaternion.identity;
        m_GimicImage.SetNativeSize();
        
        // Ids other than 1 to 3 stay at the centre; for example, id 2 sits 50 units below it.
        switch( m_NpcGimicId )
        {
            case 1:
                m_GimicImage.transform.localPosition = new Vector3( 0.0f, -20.0f, 0.0f );
                break;
            
            case 2:
                m_GimicImage.transform.localPosition = new Vector3( 0.0f, -50.0f, 0.0f );
                break;

            case 3:
                m_GimicImage.transform.localPosition = new Vector3( 0.0f, 50.0f, 0.0f );
                break;
        }
    }

    //
    // ＮＰＣ用のギミックを表示させないようにする
    //
    public void StartAnimation()
    {
        gameObject.SetActive( false );
    }
}
