/*
 * Animates an NPC by swapping the sprite of an Image between two frames, driven by a frame counter
 * that each Update advances at the game's animation rate, or the fixed rate if time scale is
 * ignored. ChangeState restarts the counter only when the state differs, and SetNotAnimation
 * decides whether the new state loops or shows only frame 0. A separate electro-shock overlay
 * plays on m_EffectImage and shares the same counter. NpcCharacterObject wraps the animation and
 * hides itself when given npc id 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Constant;
using Util;
using NpcSprite = Constant.NpcSpriteId;

public class NpcCharacterAnimation : MonoBehaviour
{
    // アクション番号（ResourceManager.GetNpcSpriteのActionId）
    public static class STATE
    {
        public const int IDLE_LOOP = 1;  // 待機
        public const int MOVE_LOOP = 2;  // 左へ移動
    }

    [SerializeField]
    private Image m_Image;

    [SerializeField]
    private Image m_EffectImage;

    public int m_State;
    public int m_PrevState;

    private int m_Index;
    private int m_PrevIndex;

    /// <summary>
    /// Accumulated frame count; the shown frame is (int)m_Frame % 2, so 2.7 shows frame 0.
    /// </summary>
    private float m_Frame;

    private int m_NpcId;

    private bool m_IsAnimation;

    private bool m_IsElectroEffect;

    private bool m_IsIgnoreTimeScale;
    
    public void Init(int npcId, bool isIgnoreTimeScale = false)
    {
        m_IsIgnoreTimeScale = isIgnoreTimeScale;

        m_NpcId = npcId;

        m_IsAnimation = false;
        m_State = STATE.IDLE_LOOP;
        m_PrevState = STATE.IDLE_LOOP;

        if(m_EffectImage != null)
        {
            m_EffectImage.gameObject.SetActive(false);
        }

        ChangeState(m_State);
    }

    public int GetState()
    {
        return m_State;
    }

    public void StartElectroShockEffect()
    {
        // Resetting the shared counter also restarts the body animation's timing and
        // IsFinishDeadAnimation.
        m_Frame = 0.0f;
        m_Index = 0;
        m_PrevIndex = 0;

        m_EffectImage.gameObject.SetActive(true);
        m_EffectImage.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite(MapData.MP_GIMIC_TYPE.CAR_ELECTRO_SHOCK, 5);
        m_EffectImage.SetNativeSize();

        m_IsElectroEffect = true;
    }

    private void Update()
    {
        // Npc id 0 means no NPC, so nothing advances.
        if(m_NpcId == 0)
        {
            return;
        }

        if(!m_IsIgnoreTimeScale)
        {
            m_Frame += Singleton<GameSystem>.Instance.GetAnimationFrameRate();
        }
        else
        {
            m_Frame += Singleton<GameSystem>.Instance.GetFixAnimationFrameRate();
        }
        

        // The overlay alternates sprites 5 and 6 and ends once the counter reaches 3; while a
        // frame does not change, the early return also skips the body update below.
        if(m_IsElectroEffect)
        {
            m_PrevIndex = m_Index;
            m_Index = (int)m_Frame % 2;
            if ((m_Index - m_PrevIndex) == 0)
            {
                return;
            }

            m_EffectImage.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite(MapData.MP_GIMIC_TYPE.CAR_ELECTRO_SHOCK, 5 + m_Index);

            if ((int)m_Frame >= 3)
            {
                m_IsElectroEffect = false;
                m_EffectImage.gameObject.SetActive(false);
            }
        }

        if(!m_IsAnimation)
        {
            return;
        }

        m_PrevIndex = m_Index;
        m_Index = (int)m_Frame % 2;
        if ((m_Index - m_PrevIndex) == 0)
        {
            return;
        }

        m_Image.sprite = Singleton<ResourceManager>.Instance.GetNpcSprite(m_NpcId, m_State, m_Index);
    }

    private void SetNotAnimation()
    {
        m_IsAnimation = false;
        // Only states 2, 3, 4 and 10 loop in Update; any other state stays on frame 0.
        switch (m_State)
        {
            case 2:
            case 3:
            case 4:
            case 10:
                {
                    m_IsAnimation = true;
                    break;
                }
        }
        m_Image.sprite = Singleton<ResourceManager>.Instance.GetNpcSprite(m_NpcId, m_State, 0);
    }

    public void ChangeState(int state)
    {
        // Re-entering the same state keeps the counter running, so the loop is not restarted.
        if(m_State != state)
        {
            m_Index = 0;
            m_PrevIndex = 0;
            m_Frame = 0f;
        }

        m_IsAnimation = true;
        m_PrevState = m_State;
        m_State = state;
        SetNotAnimation();
        m_Image.SetNativeSize();
    }

    public bool IsFinishDeadAnimation()
    {
        // True once 5 frames have passed since the last state change or electro start; the current
        // state is not checked.
        if((int)m_Frame >= 5)
        {
            return true;
        }
        return false;
    }
}

public class NpcCharacterObject : MonoBehaviour
{
    [SerializeField]
    private Image m_Image;

    [SerializeField]
    private NpcCharacterAnimation m_Animation;

    private float m_Ratio;
    private Vector3 m_StartPosition;
    private Vector3 m_EndPosition;
    private Vector3 m_BezierPosition;
    
    public void Init(int npcId)
    {
        // Id 0 hides the object, and the animation's Update then does nothing for it.
        gameObject.SetActive(npcId != 0);
        m_Animation.Init(npcId, false);
    }

    public int GetAnimationState()
    {
        return m_Animation.GetState();
    }

    public void StartAnimation(int animId)
    {
        m_Animation.ChangeState(animId);
    }

    public void StartElectroEffect()
    {
        m_Animation.StartElectroShockEffect();
    }

    public bool IsFinishDeadAnimation()
    {
        return m_Animation.IsFinishDeadAnimation();
    }
}
