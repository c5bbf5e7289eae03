/*
 * Drives one NPC walking across the top screen with a small per-frame state machine. Init picks a
 * random NPC id, a speed and a side, and places the object off-screen on that side. StartWalk sets
 * the walk animation, after which Update moves the NPC until it passes the far edge, then re-runs
 * Init and walks again. Pressing the NPC stops it and shows its description text; releasing hides
 * the text and resumes walking.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class TopNpcObject : MonoBehaviour
	, IPointerDownHandler
	, IPointerUpHandler
{
	/// <summary>
	/// The *_INIT states do one-time setup in a single frame and then move to their *_LOOP state.
	/// PRESS_STAY_LOOP has no Update case, so the NPC stays still until OnPointerUp.
	/// </summary>
	public enum STATE
	{
		NONE,
		WALK_INIT,
		WALK_LOOP,
		STAY_INIT,
		STAY_LOOP,
		PRESS_STAY_INIT,
		PRESS_STAY_LOOP,
	}

	[SerializeField]
	private NpcCharacterAnimation m_SpriteAnimation;
	private  STATE			m_State;

	private Transform 		m_CacheTransform;
	private int				m_NpcId = 0;

	private Vector3 		m_Direction = Vector3.zero;
	private float 			m_Time = 0;
	private float 			m_Speed = 1f;
	/// <summary>
	/// Can be called again at any time to respawn the NPC. It leaves the state at NONE, so the NPC
	/// does not move until StartWalk is called.
	/// </summary>
	public void Init()
	{
		m_CacheTransform = transform;

		int[] npcIdArray = new int[] { 1, 2, 3, 4, 101, 1001, 1002 };
		var index = UnityEngine.Random.Range(0, npcIdArray.Length);
		m_NpcId = npcIdArray[index];
		m_SpriteAnimation.Init(m_NpcId);

		// Speed is in local units per frame, not per second. For example, 3 units per frame from x
		// = -1050 passes the 1100 edge after about 717 frames.
		m_Speed = UnityEngine.Random.Range(2f, 5f);
		var directionIndex = UnityEngine.Random.Range(0, 2);
		if (directionIndex == 0)
		{
			m_Direction = new Vector3(1f, 0f, 0f);
			m_CacheTransform.localPosition = new Vector3(-1050, -350, 0);
			// The x scale is flipped for the left-to-right direction so the sprite faces the way
			// it walks.
			m_CacheTransform.localScale = new Vector3(-1f, 1f, 1f);
		}
		else
		{
			m_Direction = new Vector3(-1f, 0f, 0f);
			m_CacheTransform.localPosition = new Vector3(1050, -350, 0);
			m_CacheTransform.localScale = new Vector3(1f, 1f, 1f);
		}
		ChangeState(STATE.NONE);
	}
	public void StartWalk()
	{
		ChangeState(STATE.WALK_INIT);
	}
	private void Update()
	{
		switch (m_State)
		{
		case STATE.WALK_INIT:
			m_SpriteAnimation.ChangeState(NpcCharacterAnimation.STATE.MOVE_LOOP);
			ChangeState(STATE.WALK_LOOP);
			break;
		case STATE.WALK_LOOP:
			{
				m_CacheTransform.localPosition += m_Direction * m_Speed;
				var posX = Mathf.Abs(m_CacheTransform.localPosition.x);
				// Both start points are at |x| = 1050, inside this 1100 limit, so a fresh NPC is
				// never respawned on its first frame.
				if (posX > 1100)
				{
					Init();
					StartWalk();
				}
			}
			break;
		case STATE.STAY_INIT:
			m_Time = 0f;
			m_SpriteAnimation.ChangeState(NpcCharacterAnimation.STATE.IDLE_LOOP);
			ChangeState(STATE.STAY_LOOP);
			break;
		case STATE.STAY_LOOP:
			m_Time += Time.deltaTime;
			if (m_Time >= 1f)
			{
				ChangeState(STATE.WALK_INIT);
			}
			break;
		case STATE.PRESS_STAY_INIT:
			m_Time = 0f;
			m_SpriteAnimation.ChangeState(NpcCharacterAnimation.STATE.IDLE_LOOP);

			// The description key is built from the NPC id, e.g. id 101 gives
			// "NPC_DESCRIPTION_ID_101".
			var descKey = string.Format("NPC_DESCRIPTION_ID_{0}", m_NpcId);
			var desc = MasterData.TextResources.GetByKey(descKey);
			Singleton<ViewControllerManager>.Instance.TopBackGroundViewController.ShowDescription(desc);
			ChangeState(STATE.PRESS_STAY_LOOP);
			break;
		}
	}
	private void ChangeState(STATE state)
	{
		m_State = state;
	}

	#region Implementation of IPointerDownHandler

	public void OnPointerDown(PointerEventData eventData)
	{
		ChangeState(STATE.PRESS_STAY_INIT);
	}
	#endregion

	#region Implementation of IPointerUpHandler

	public void OnPointerUp(PointerEventData eventData)
	{
		// Goes back to walking from the current position, not a new spawn, and hides the
		// description shown on press.
		ChangeState(STATE.WALK_INIT);
		Singleton<ViewControllerManager>.Instance.TopBackGroundViewController.HideDescription();
	}

	#endregion
}
