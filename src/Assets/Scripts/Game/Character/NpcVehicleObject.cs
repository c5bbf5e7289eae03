/*
 * Runs a vehicle's damage-and-exit sequence as a per-frame state machine on top of
 * NpcVehicleAnimation. Callers start it with StartRobotDamageAnimation or StartCarDamageAnimation.
 * Each *_INIT state does its one-time work in a single Update and moves on to its *_LOOP state.
 * The LOOP state waits on the animation's finish checks or on an exit timer. Both chains end in
 * NONE with the object hidden, which IsFinishDestroy reports. A vehicle id of 0 means no vehicle:
 * Init hides the object and every Start method returns at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class NpcVehicleObject : MonoBehaviour {

	[SerializeField] private Image m_Image;
	[SerializeField] private NpcVehicleAnimation m_Animation;

	public enum STATE {
		NONE = 0,
		ROBOT_DAMAGE_INIT,
        ROBOT_DAMAGE_LOOP,
		EXIT_FROM_ROBOT_INIT,
		EXIT_FROM_ROBOT_LOOP,
		ROBOT_DESTROY_INIT,
		ROBOT_DESTROY_LOOP,

		CAR_DAMAGE_INIT,
        CAR_DAMAGE_LOOP,
		EXIT_FROM_CAR_INIT,
		EXIT_FROM_CAR_LOOP,
		CAR_DESTROY_INIT,
		CAR_DESTROY_LOOP
	}

	private STATE m_State;
	private float m_Time;
	private int m_NpcVehicleId;
	/// <summary>
	/// Length of the exit wait, measured in m_Time, which grows at 1.5 times Time.deltaTime.
	/// </summary>
	private float m_ExitTime;

	/**
	 * 初期化
	 */ 
	public void Init(int npcVehicleId)
	{
		m_ExitTime = 0;
		m_NpcVehicleId = npcVehicleId;
		// Hidden first, so that id 0 leaves the object inactive.
		this.gameObject.SetActive(false);
		if (m_NpcVehicleId == 0) {
			return;
		}

		this.gameObject.SetActive(true);
		m_Animation.Init(m_NpcVehicleId);
		m_Image.transform.localPosition = new Vector3 (0, 30.0f, 0);
		StartAnimation (NPC_VEHICLE_STATE.WAIT);
		// NONE also means idle, so IsFinishDestroy is already true right after Init.
		ChangeState(STATE.NONE);
	}

	public int GetAnimationState()
	{
		return m_Animation.GetState();
	}

	public void StartElectroEffect()
	{
		m_Animation.StartElectroShockEffect ();
	}
	/**
	 * アニメーション
	 */ 
	public void StartAnimation(int animId)
	{
		if (m_NpcVehicleId == 0) {
			return;
		}

		this.gameObject.SetActive(true);
		m_Animation.ChangeState(animId);	
	}
		
	public void StartRobotDamageAnimation(float exitTime)
	{
		if (m_NpcVehicleId == 0) {
			return;
		}

		m_ExitTime = exitTime;
		this.gameObject.SetActive(true);
		ChangeState (STATE.ROBOT_DAMAGE_INIT);	
	}
		
	public void StartCarDamageAnimation(float exitTime)
	{
		if (m_NpcVehicleId == 0) {
			return;
		}

		m_ExitTime = exitTime;
		this.gameObject.SetActive(true);
		ChangeState (STATE.CAR_DAMAGE_INIT);	
	}

	/// <summary>
	/// True only during the robot exit steps; the car chain's exit states are not counted.
	/// </summary>
	public bool IsStateExitNpc()
	{
		if (m_State == STATE.EXIT_FROM_ROBOT_INIT) {
			return true;
		} else if (m_State == STATE.EXIT_FROM_ROBOT_LOOP) {
			return true;
		}

		return false;
	}

	public bool IsFinishDestroy()
	{
		return (m_State == STATE.NONE);
	}

	void Update()
	{

		// Robot chain: damage animation, exit animation, timed wait, retire animation, then hide.
		// The animation goes back to WAIT so a later reuse starts clean.
		switch (m_State) {
		case STATE.ROBOT_DAMAGE_INIT:
			SoundManager.Instance.PlaySE (SOUNDLIST.SE_37_NPC_GIMIC_DESTROY, 0.5f);
			m_Animation.ChangeState (NPC_VEHICLE_STATE.DAMAGE_LOOP);
			ChangeState (STATE.ROBOT_DAMAGE_LOOP);
			break;
		case STATE.ROBOT_DAMAGE_LOOP:
			if (m_Animation.IsFinishDamage()) {
				ChangeState (STATE.EXIT_FROM_ROBOT_INIT);
			}
			break;

		case STATE.EXIT_FROM_ROBOT_INIT:
			m_Time = 0;
			m_Animation.ChangeState (10);
			ChangeState (STATE.EXIT_FROM_ROBOT_LOOP);
			break;

		case STATE.EXIT_FROM_ROBOT_LOOP:
			// With exitTime 3, the wait lasts 3 / 1.5 = 2 seconds of Time.deltaTime.
			m_Time += Time.deltaTime * 1.5f;
			if (m_Time >= m_ExitTime) {
				m_Time = 1.0f;
				ChangeState (STATE.ROBOT_DESTROY_INIT);
			}
			break;

		case STATE.ROBOT_DESTROY_INIT:
			m_Animation.ChangeState (NPC_VEHICLE_STATE.RETIRE_LOOP);
			ChangeState (STATE.ROBOT_DESTROY_LOOP);
			break;

		case STATE.ROBOT_DESTROY_LOOP:
			if (m_Animation.IsFinishRetire()) {
				ChangeState (STATE.NONE);
				this.gameObject.SetActive(false);
				m_Animation.ChangeState (NPC_VEHICLE_STATE.WAIT);
			}
			break;

		//　車の場合
		case STATE.CAR_DAMAGE_INIT:
			SoundManager.Instance.PlaySE (SOUNDLIST.SE_37_NPC_GIMIC_DESTROY, 0.5f);
			m_Animation.ChangeState (NPC_VEHICLE_STATE.DAMAGE_LOOP);
			ChangeState (STATE.CAR_DAMAGE_LOOP);
			break;
		case STATE.CAR_DAMAGE_LOOP:
			if (m_Animation.IsFinishDamage()) {
				ChangeState (STATE.EXIT_FROM_CAR_INIT);
			}
			break;

		case STATE.EXIT_FROM_CAR_INIT:
			m_Time = 0;
			m_Animation.ChangeState (NPC_VEHICLE_STATE.WAIT);
			ChangeState (STATE.EXIT_FROM_CAR_LOOP);
			break;

		case STATE.EXIT_FROM_CAR_LOOP:
			m_Time += Time.deltaTime * 1.5f;
			if (m_Time >= m_ExitTime) {
				m_Time = 1.0f;
				ChangeState (STATE.CAR_DESTROY_INIT);
			}
			break;
		// Unlike the robot chain, the car chain hides and returns to NONE here without a retire
		// animation.
		case STATE.CAR_DESTROY_INIT:
			this.gameObject.SetActive(false);
            ChangeState(STATE.NONE);
			break;

		case STATE.CAR_DESTROY_LOOP:
			break;

		}
	}

	public void ChangeState(STATE state)
	{
		m_State = state;
	}
}
