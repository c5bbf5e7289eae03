/*
 * Drives one mine gimmick shown on a map tile as a per-frame state machine. Init places it on a
 * tile and starts it either in a cool-time countdown or straight in the idle loop. Once the
 * countdown ends, it cycles two idle sprites until StartAnimation is called. That call plays the
 * explosion, knocks out NPCs on the mine's tile and the tile at y-1, and hides the object. Hiding
 * it clears the tile's beat-gimmick state and updates the beat counter, and IsAvailable then
 * reports the object as free for reuse.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapGimicMineObject : MonoBehaviour
{
    /// <summary>
    /// Each *_INIT state runs for a single Update to set up and then moves on to its *_LOOP state.
    /// NONE does nothing.
    /// </summary>
    public enum STATE {
        NONE,
        COOL_TIME_INIT,
        COOL_TIME_LOOP,
        WAITING_INIT,
        WAITING_LOOP,
        ANIMATION_INIT,
        ANIMATION_LOOP,
    }

    [SerializeField]
    private Image m_Image;

	[SerializeField]
	private Text m_CoolTimeText;

    /// <summary>
    /// Tile coordinates used for placement, for the NPC hit test and for clearing the tile's state
    /// when the explosion ends.
    /// </summary>
    private IntVector2 m_CurrentPoint;
    private STATE m_State;
    private float m_Time;
    /// <summary>
    /// Cool time plus one second, or 0 when cool time is disabled. The extra second makes the
    /// integer countdown text begin at the configured value.
    /// </summary>
    private float m_Duration;
    /// <summary>
    /// Fractional frame counter, advanced by the game's animation frame rate. The sprite index is
    /// its integer part mapped onto sprite variants.
    /// </summary>
    private float m_AnimationFrame;
    private int m_AnimationIndex;
    /// <summary>
    /// Index from the previous Update, compared with the current one so the sprite is only swapped
    /// when the index changes.
    /// </summary>
    private int m_PrevAnimationIndex;


    /// <summary>
    /// Must run before the first Update because it sets the tile, the position and the starting
    /// state. The image and countdown text stay hidden until the INIT state of the chosen path
    /// turns them on.
    /// </summary>
    public void Init(IntVector2 pt, bool isEnableCoolTime)
    {
        m_Image.gameObject.SetActive(false);
		m_CoolTimeText.gameObject.SetActive(false);
        m_AnimationFrame = 0.0f;
		m_AnimationIndex = 0;
		m_PrevAnimationIndex = 0;

        m_CurrentPoint = pt;
        transform.localPosition = Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPiecePosition(pt);
        m_Image.color = Color.white;
		m_Image.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite(ContactTypes.Mine);
		m_Image.SetNativeSize();
        m_Image.transform.localPosition = new Vector3(0, 20.0f, 0);

        m_CoolTimeText.color = Color.white;
		m_CoolTimeText.transform.localPosition = new Vector3(0, -60.0f, 0);

        // For example, a cool_time of 3 gives m_Duration 4, so the countdown shows 3, 2, 1.
        m_Duration = MasterData.Gimics.Get(ContactTypes.Mine).cool_time + 1.0f;
        if (isEnableCoolTime == false)
        {
            m_Duration = 0.0f;//回復状態にする
            ChangeState(STATE.WAITING_INIT);
        }
        else
        {
            ChangeState(STATE.COOL_TIME_INIT);
        }
    }
    /// <summary>
    /// Setting the previous index to 0 means the first loop frame always sees a change, because
    /// loop indices start at 1 or above, so the first sprite is loaded straight away.
    /// </summary>
    private void ResetAnimationParam()
    {
        m_AnimationFrame = 0.0f;
        m_AnimationIndex = 0;
        m_PrevAnimationIndex = 0;
    }
	/// <summary>
	/// Nothing advances while the game is over, so timers and animations freeze in place.
	/// </summary>
	void Update ()
    {
        if (Singleton<GameSystem>.Instance.IsGameOver())
        {
            return;
        }
        switch (m_State)
        {
            case STATE.COOL_TIME_INIT:
                {
                    m_Time = 0.0f;
					m_Image.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite(ContactTypes.Mine);
                    // The mine is drawn black during cool time and turned back to white when the
                    // cool time ends.
                    m_Image.color = Color.black;

					// With m_Duration 4 the first text is "3".
					m_CoolTimeText.text = ( (int)m_Duration - 1).ToString();
					m_Image.gameObject.SetActive(true);
					m_CoolTimeText.gameObject.SetActive(true);
                    ChangeState(STATE.COOL_TIME_LOOP);
                    break;
                }
            case STATE.COOL_TIME_LOOP:
                {
                    m_Time += Time.deltaTime;
                    // The loop ends one second before m_Duration because of the added second. With
                    // m_Duration 4 it ends at m_Time 3, and up to then the text (int)(4 - m_Time)
                    // reads 3, then 2, then 1.
                    if (m_Time >= m_Duration - 1.0f)
                    {
                        m_Time = m_Duration;
                        ChangeState(STATE.WAITING_INIT);
                        m_CoolTimeText.gameObject.SetActive(false);
						m_Image.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite(ContactTypes.Mine);
                        m_Image.color = Color.white;

                        if(m_Duration != 0.0f)
                        {
                            Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_32_FINISH_COOL_TIME_BOMB, 0.5f);
                        }
                    }
                    else
                    {
						m_CoolTimeText.text = ((int)(m_Duration - m_Time)).ToString();
                        
                    }
                    break;
                }
            case STATE.WAITING_INIT:
                {
                    ResetAnimationParam();
					m_Image.gameObject.SetActive(true);
                    ChangeState(STATE.WAITING_LOOP);
                    break;
                }
            case STATE.WAITING_LOOP:
                {
					// The index alternates between 1 and 2 as the frame counter's integer part
					// changes parity.
					m_AnimationFrame += Singleton<GameSystem>.Instance.GetAnimationFrameRate();
					m_PrevAnimationIndex = m_AnimationIndex;
					m_AnimationIndex = 1 + ((int)m_AnimationFrame % 2);
                    if (m_AnimationIndex - m_PrevAnimationIndex != 0)
                    {
						m_Image.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite(ContactTypes.Mine, m_AnimationIndex);
                    }
                    break;
                }

            // Entered only through StartAnimation. The image is raised, NPCs are hit once on this
            // frame, and the explosion sound plays.
            case STATE.ANIMATION_INIT:
                {
                    ResetAnimationParam();
                    ((RectTransform)m_Image.transform).anchoredPosition = new Vector3(0.0f, 155.0f, 0.0f);
                    CheckHitNpc(1, m_CurrentPoint);
                    Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_21_BOMB, 0.5f);
                    ChangeState(STATE.ANIMATION_LOOP);
                    break;
                }
            case STATE.ANIMATION_LOOP:
                {
                    m_AnimationFrame += Singleton<GameSystem>.Instance.GetAnimationFrameRate();
                    m_PrevAnimationIndex = m_AnimationIndex;
                    // Frame 0 gives sprite 3 and frame 1 gives sprite 4. Frame 2 would give 3, but
                    // the check below forces it to 4.
                    m_AnimationIndex = 3 + ((int)m_AnimationFrame % 2);

                    // When the integer frame reaches 3, the mine hides itself and stops updating.
                    // It clears the tile's beat-gimmick state, decrements the beat counter and
                    // asks the map to deploy beat gimmicks again.
                    if ((int)m_AnimationFrame >= 3)
                    {
                        this.gameObject.SetActive(false);
                        ChangeState(STATE.NONE);
                        var stateData = Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPieceObject(m_CurrentPoint).GetStateData();
                        stateData.BeatGimicReset();
                        Singleton<ViewControllerManager>.Instance.MapGimicBeatViewController.SubCount();
                        Singleton<ViewControllerManager>.Instance.MapViewController.DeployBeatGimic(true);
                    }
                    else if (m_AnimationIndex - m_PrevAnimationIndex != 0)
                    {
                        // Keeps the last explosion frame on sprite 4 instead of flipping back to
                        // 3.
                        if ((int)m_AnimationFrame >= 2)
                        {
                            m_AnimationIndex = 4;
                        }
						m_Image.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite(ContactTypes.Mine, m_AnimationIndex);
                        m_Image.SetNativeSize();
                    }
                    break;
                }
        }


	}

    /// <summary>
    /// Checks rows pt.y down to pt.y - max in column pt.x. With max 1 that is the mine's tile and
    /// the tile at y-1. Rows outside the map array are skipped.
    /// </summary>
    private void CheckHitNpc(int max, IntVector2 pt)
    {
        MapViewController mapViewController = Singleton<ViewControllerManager>.Instance.MapViewController;
        NpcViewController npcViewController = Singleton<ViewControllerManager>.Instance.NpcViewController;

        for (int j = 0; j <= max; ++j)
        {
            int x = pt.x;
            int y = pt.y - j;

            //検査.
            if (mapViewController.IsOutOfRangeArray(x, y))
            {
                continue;
            }



            for(int i = 0; i < npcViewController.GetNpcObjectLength(); ++i)
            {
                NpcObject npc = npcViewController.GetNpcObject(i);
                // NPCs that have finished all actions, are dead, or do not react to damage are
                // never hit.
                if (npc.IsFinishedAllAction())
                {
                    continue;
                }

                if (npc.IsDead())
                {
                    continue;
                }

                //爆弾の反応しないNPCにあたってないか.
                if (npc.IsEffectDamage() == false)
                {
                    continue;
                }

                
                IntVector2 npcPoint = npc.GetPoint();
                // Both the NPC's logical tile and the tile under its on-screen position are
                // tested, so an NPC partway between tiles is still hit if either one matches.
                IntVector2 npcMapPoint = mapViewController.GetMapPoint(npc.GetPosition());


                if (npcPoint.x == x && npcPoint.y == y)
                {
                    npc.StartDeadAnimation(ContactTypes.Mine);
                }


                if (npcMapPoint.x == x && npcMapPoint.y == y)
                {
                    npc.StartDeadAnimation(ContactTypes.Mine);
                }
            }
        }
    }
    public void StartAnimation()
    {
        ChangeState(STATE.ANIMATION_INIT);
    }
	/// <summary>
	/// True only once the idle loop is running, not during cool time or the one-frame WAITING_INIT.
	/// </summary>
	public bool IsWaiting()
	{
        return (m_State == STATE.WAITING_LOOP);
	}
    public bool IsAnimation()
    {
        return (m_State == STATE.ANIMATION_INIT || m_State == STATE.ANIMATION_LOOP);
    }
    /// <summary>
    /// An inactive object counts as free. It becomes inactive after Init is called with nothing
    /// shown yet, and again after the explosion finishes.
    /// </summary>
    public bool IsAvailable()
    {
        return !this.gameObject.activeSelf;
    }
    private void ChangeState(STATE state)
    {
        m_State = state;
    }
}
