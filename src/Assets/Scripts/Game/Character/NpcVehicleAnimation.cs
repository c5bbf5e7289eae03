/*
 * Drives a vehicle's sprite animation and a short electro-shock overlay from one shared frame
 * counter. Update advances m_Frame each frame by a rate from GameSystem and turns it into an index
 * that alternates 0 and 1. It swaps in a sprite from ResourceManager only when that index flips.
 * ChangeState picks a state, resets the counter when the state really changes, and shows the
 * state's first frame. The IsFinish checks read the same counter, so they measure time since the
 * last state change or effect start.
 */
using UnityEngine;
using UnityEngine.UI;

public class NpcVehicleAnimation : MonoBehaviour {

	[SerializeField] private Image m_Image;
	[SerializeField] private Image m_EffectImage;

	public int m_State;
	public int m_PrevState;

	private int m_Index;
	private int m_PrevIndex;
	private float m_Frame;
	private int m_NpcVehicleId;
	private bool m_IsAnimation;

	private bool m_IsElectroEffect;

	private bool m_IsIgnoreTimeScale;

	/**
	 * 初期化
	 */ 
	public void Init(int npcVehicleId, bool isIgnoreTimeScale = false)
	{
		// Starts in WAIT with the overlay hidden; ChangeState then loads the WAIT sprite and sizes
		// the image to it.
		m_IsIgnoreTimeScale = isIgnoreTimeScale;
		m_IsAnimation = false;
		m_NpcVehicleId = npcVehicleId;
		m_Index = 0;
		m_PrevIndex = 0;
		m_Frame = 0.0f;
		m_State = NPC_VEHICLE_STATE.WAIT;
		m_PrevState = m_State;
        if (m_EffectImage != null)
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
        // Resets the counter shared with the body animation, so starting the effect mid-state also
        // restarts any IsFinish timing.
        m_Frame = 0;
        m_Index = 0;
		m_PrevIndex = 0;

		if (m_EffectImage == null){
			return;
		}

		m_EffectImage.gameObject.SetActive(true);
		m_EffectImage.sprite = ResourceManager.Instance.GetMapGimicSprite (MapData.MP_GIMIC_TYPE.CAR_ELECTRO_SHOCK, 5);
		m_EffectImage.SetNativeSize ();
		m_IsElectroEffect = true;
	}

	// Update is called once per frame
	void Update () {

        if (m_IsIgnoreTimeScale) {
            m_Frame += GameSystem.Instance.GetFixAnimationFrameRate();
        } else {
            m_Frame += GameSystem.Instance.GetAnimationFrameRate();
        }

		if (m_IsElectroEffect) {
			m_PrevIndex = m_Index;
			// The overlay alternates between sprites 5 and 6 as the counter passes whole numbers.
			m_Index = (int)m_Frame % 2;

			// An unchanged index returns from Update here, so the body sprite below is also
			// refreshed only on a flip.
			if (m_Index - m_PrevIndex == 0) {
				return;
			}

			m_EffectImage.sprite = ResourceManager.Instance.GetMapGimicSprite (MapData.MP_GIMIC_TYPE.CAR_ELECTRO_SHOCK, 5+m_Index);

			// Traced from a reset, the sprite becomes 6 at counter 1 and 5 at counter 2. At
			// counter 3 it is set to 6 once more and then hidden.
			if ((int)m_Frame >= 3) {
				m_IsElectroEffect = false;
				m_EffectImage.gameObject.SetActive(false);
			}
		}

		if (!m_IsAnimation) {
			return;
		}

		m_PrevIndex = m_Index;
		m_Index = (int)m_Frame % 2;

		if (m_Index - m_PrevIndex == 0) {
			return;
		}

		m_Image.sprite = ResourceManager.Instance.GetNpcVehicleSprite(m_NpcVehicleId, m_State, m_Index);

		// 車ははしる
		if (m_NpcVehicleId == 2) {
			if (m_Index == 0 && m_State == NPC_VEHICLE_STATE.WALK) {
				SoundManager.Instance.PlaySE (SOUNDLIST.SE_13_CAR_ENGINE, 0.5f);
			}
		}
			
	}

	/**
	 * 状態変更
	 */ 
	private void SetNotAnimation()
	{
		m_IsAnimation = false;

		// Only the listed states keep animating in Update; every other state holds the first frame
		// set below.
		switch (m_State) {
		case NPC_VEHICLE_STATE.WALK:
		case NPC_VEHICLE_STATE.WALK_RIGHT:
		case NPC_VEHICLE_STATE.LADDER:
        case NPC_VEHICLE_STATE.DAMAGE_LOOP:
        case NPC_VEHICLE_STATE.RETIRE_LOOP:
                m_IsAnimation = true;
			break;
		}

		m_Image.sprite = ResourceManager.Instance.GetNpcVehicleSprite(m_NpcVehicleId, m_State, 0);
	}

	public void ChangeState(int state)
	{
		// Counters reset only on a real change, so calling with the current state keeps its
		// running timing.
		if (m_State != state) {
			m_Index = 0;
			m_PrevIndex = 0;
			m_Frame = 0.0f;
		}
		m_IsAnimation = true;
		m_PrevState = m_State;
		m_State = state;
		SetNotAnimation ();
		m_Image.SetNativeSize ();
	}

	public bool IsFinishDamage()
	{
		// True once the counter reaches 5 since the last reset; IsFinishRetire and
		// IsFinishDeadAnimation use the same threshold and counter.
		if ((int)m_Frame >= 5) {
			return true;
		}

		return false;
	}

	public bool IsFinishRetire()
	{
		if ((int)m_Frame >= 5) {
			return true;
		}

		return false;
	}

    public bool IsFinishDeadAnimation()
    {
        if ((int)m_Frame >= 5)
        {
            return true;
        }

        return false;
    }

}
