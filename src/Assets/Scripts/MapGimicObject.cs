/*
 * Shows one map gimmick on a tile as a pooled, per-frame state machine. Init runs once to cache
 * references and hide the object. SetPoint and SetGimicObject then place it, show it and apply
 * layout for its gimmick id. The public Start* methods only switch the state, and Update plays the
 * matching animation on the following frames. A separate countdown timer runs beside the state
 * machine; when it expires, or when a fade-out ends, FinishAction hides the object and usually
 * resets the tile's state. A double tap can delete some kinds of gimmick early.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MapGimicObject
    : MonoBehaviour
    , IPointerDownHandler
{
    /// <summary>
    /// Each *_INIT state runs for one Update to reset counters and then moves to its *_LOOP state.
    /// NONE leaves the object idle but still visible.
    /// </summary>
    public enum STATE : int{
        NONE,
        DOG_BARK_INIT,
        DOG_BARK_LOOP,
        SUPER_DOG_BARK_INIT,
        SUPER_DOG_BARK_LOOP,

        APPEAR_INIT,
        APPEAR_LOOP,
        DISAPPEAR_INIT,
        DISAPPEAR_LOOP,
        GUARD_INIT,
        GUARD_LOOP,

        SPRING_INIT,
        SPRING_LOOP,

        BANANA_INIT,
        BANANA_LOOP,

        BOND_FLOW_INIT,
        BOND_FLOW_LOOP,

    }
    [SerializeField]
	private Image m_MapImage = null;
	[SerializeField]
	private Text m_CoolTimeText = null;
    [SerializeField]
    private Image m_CoolTimeTextBackground = null;
    /// <summary>
    /// Cached in Init. SetGimicObject needs it, so Init must be called first.
    /// </summary>
    private RectTransform m_ImageRectTransform;
	/// <summary>
	/// Sign of the blink direction: positive fades one way and negative the other. The sign flips
	/// each time m_AlphaRatio wraps.
	/// </summary>
	private float m_AlphaDir = 1.0f;
	/// <summary>
	/// Fade progress from 0 to 1 for the appear and disappear animations, advanced at twice the
	/// frame time, so each fade takes 0.5 seconds.
	/// </summary>
	private float m_EffectRatio;
	/// <summary>
	/// Countdown length in seconds, taken from the master data's effect_value_1 for this gimmick
	/// id.
	/// </summary>
	private float m_EffectDuration;
	/// <summary>
	/// Seconds elapsed since StartCountDown. The countdown ends when this reaches m_EffectDuration.
	/// </summary>
	private float m_EffectElapseTime;
	private float m_AnimationFrame;
	private int m_AnimationIndex;
	private float m_AlphaRatio;
	private Color m_Color;
	private MapViewController m_MapViewController;
	private STATE m_State;

    /// <summary>
    /// Integer frame indices from the last Update and this one. The sprite is only changed when
    /// they differ.
    /// </summary>
    private int m_PreviousFrameIndex;
    private int m_CurrentFrameIndex;
    /// <summary>
    /// Number of completed bark cycles. Three cycles end the bark animation.
    /// </summary>
    private int m_BarkCount;
    private int m_GimicId;
    private IntVector2 m_CurrentPoint;

    //アイテムの消去の判定.
    private bool m_IsClick;
    private int m_ClickCount;
    private float m_ClickElapseTime;

    /// <summary>
    /// Seconds left in the countdown. Blinking and the number text start once this is 5 or less.
    /// </summary>
    private float m_ShowCount;
    private bool m_IsCountDown;
    /// <summary>
    /// When true, FinishAction leaves the tile's state untouched and only hides the object.
    /// </summary>
    private bool m_IsDisappearOnly;

    /// <summary>
    /// Runs once per pooled object before any other call. It caches the map controller, leaves the
    /// object hidden and idle, and stores the gimmick id that SetGimicObject and the animations
    /// use.
    /// </summary>
    public void Init(int gimicId)
    {
        // Must come before the id is stored, because InitParam sets m_GimicId to 0.
        InitParam();

        m_GimicId = gimicId;
        m_ImageRectTransform = m_MapImage.GetComponent<RectTransform>();
        m_MapViewController = Singleton<ViewControllerManager>.Instance.MapViewController;
        this.gameObject.SetActive(false);
        ChangeState(STATE.NONE);
    }
    /// <summary>
    /// Zeroes the counters, timers and flags. It does not change the state, the colour or
    /// m_AnimationIndex.
    /// </summary>
    private void InitParam()
    {
        m_CurrentPoint = IntVector2.zero;

        m_EffectRatio = 0.0f;
        m_EffectDuration = 0.0f;
        m_EffectElapseTime = 0.0f;
        m_AnimationFrame = 0.0f;
        m_AlphaRatio = 0.0f;
        m_AlphaDir = 1.0f;

        m_PreviousFrameIndex = 0;
        m_CurrentFrameIndex = 0;
        m_BarkCount = 0;
        m_GimicId = 0;

        m_IsClick = false;
        m_ClickCount = 0;
        m_ClickElapseTime = 0.0f;

        m_IsCountDown = false;
        m_IsDisappearOnly = false;
    }
    /// <summary>
    /// Sets the tile coordinate and snaps the object onto that tile's position. It is used later by
    /// FinishAction and DeleteGimic to find the tile's state.
    /// </summary>
    public void SetPoint(IntVector2 pt)
    {
        m_CurrentPoint = pt;
        this.transform.localPosition = Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPiecePosition(pt);

    }
    /// <summary>
    /// Ends the gimmick. Unless the disappear-only path was used, it resets the tile's state so the
    /// tile no longer holds the gimmick. Hiding the object makes IsAvailable true again.
    /// </summary>
    private void FinishAction()
    {
        //ギミック獲得判定済みに更新.
        if (m_IsDisappearOnly == false)
        {
            var stateData = m_MapViewController.GetMapPieceObject(m_CurrentPoint).GetStateData();
            stateData.Reset();
        }

        this.gameObject.SetActive(false);
        ChangeState(STATE.NONE);
    }
    /// <summary>
    /// Shows the object and lays it out for its gimmick id. It starts fully opaque, with the
    /// countdown text and its background hidden. Some ids then start their own timers or animations
    /// here.
    /// </summary>
    public void SetGimicObject()
    {
        this.gameObject.SetActive(true);
        // Default image rectangle, 130 by 210 around the centre. Both dog doors replace it with
        // 200 by 120.
        m_ImageRectTransform.offsetMin = new Vector2(-65.0f, -105.0f);
        m_ImageRectTransform.offsetMax = new Vector2(65.0f, 105.0f);

        m_Color = m_MapImage.color;
        m_Color = Color.white;
        m_Color.a = 1.0f;
        m_MapImage.color = m_Color;
        m_MapImage.gameObject.SetActive(true);

        m_CoolTimeText.color = Color.white;
        m_CoolTimeText.gameObject.SetActive(false);
        m_CoolTimeTextBackground.gameObject.SetActive(false);

        // Ids without a case keep the default layout and start no timer.
        switch (m_GimicId) {
            case (int)MapGimicId.DOG_BARK_DOOR:
            case (int)MapGimicId.SUPER_DOG_BARK_DOOR:
            {
                m_CoolTimeText.color = Color.black;
                m_ImageRectTransform.offsetMin = new Vector2(-100.0f, -60.0f);
                m_ImageRectTransform.offsetMax = new Vector2(100.0f, 60.0f);

				m_CoolTimeText.transform.localPosition = new Vector3(60.0f, 20.0f, 0);
                if (m_GimicId == (int)MapGimicId.SUPER_DOG_BARK_DOOR)
                {
                    m_CoolTimeText.transform.localPosition = new Vector3(85.0f, 65.0f, 0);
				}

				m_CoolTimeTextBackground.transform.localPosition = new Vector3(40.0f, 60.0f, 0);

				m_MapImage.transform.localPosition = new Vector3(0, 20.0f, 0);
                // Dog doors start their countdown as soon as they appear, so they vanish on their
                // own when it runs out unless barking stops it first.
                StartCountDown();
                break;
            }
            case (int)MapGimicId.BANANA:
                {
                    m_MapImage.transform.localPosition = new Vector3(0, -15.0f, 0);
                    break;
                }
            case (int)MapGimicId.PUNCH_GUARD:
            case (int)MapGimicId.SPRING:
                {
                    m_MapImage.transform.localPosition = new Vector3(0, 20.0f, 0);
                    break;
                }
            case (int)MapGimicId.BOND:
                {
                    m_CoolTimeText.color = Color.black;
                    m_CoolTimeText.transform.localPosition = new Vector3(0, -45.0f, 0);

                    m_MapImage.transform.localPosition = new Vector3(0, 10.0f, 0);
                    // The bond first plays its flow animation. BOND_FLOW_LOOP starts the countdown
                    // once that animation ends.
                    ChangeState(STATE.BOND_FLOW_INIT);
                    break;
                }
        }
        // For gimmick id 1 the image is made fully transparent and then faded in by the appear
        // animation.
        if (m_GimicId == 1)
        {
            m_Color = m_MapImage.color;
			m_Color = Color.white;
			m_Color.a = 0.0f;
			m_MapImage.color = m_Color;

            StartAppearAnimation();
        }
        // The base sprite for the id. Animations replace it later with numbered variants of the
        // same id.
        m_MapImage.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite(m_GimicId);
		m_MapImage.SetNativeSize();
    }
    public bool IsAvailable()
    {
        return !this.gameObject.activeSelf;
    }

    /// <summary>
    /// Shows the countdown text but leaves it empty; UpdateCountDown fills it in only in the last
    /// five seconds. It also resets the blink and elapsed time.
    /// </summary>
    private void StartCountDown()
    {
        m_AlphaRatio = 0.0f;
        m_AlphaDir = 1.0f;

        m_CoolTimeText.gameObject.SetActive(true);
        m_CoolTimeText.text = string.Empty;
        m_EffectElapseTime = 0.0f;
        m_EffectDuration = MasterData.Gimics.Get(m_GimicId).effect_value_1;

        m_IsCountDown = true;

    }
    private void StopCountDown()
    {
        m_IsCountDown = false;
        m_CoolTimeText.gameObject.SetActive(false);
    }
    /// <summary>
    /// Runs every Update regardless of state and does nothing unless a countdown is active.
    /// </summary>
    private void UpdateCountDown()
    {
        if (m_IsCountDown == false)
        {
            return;
        }
        m_EffectElapseTime += Time.deltaTime;
        m_ShowCount = m_EffectDuration - m_EffectElapseTime;
        //残り5秒をきったら点滅し始める.+1秒多く表示させる.
        if (m_ShowCount <= 5.0f)
        {
            // The blink speeds up as time runs out, because the increment is (5 - remaining)
            // squared per second. At 3 seconds left it rises 4 per second; at 1 second left, 16
            // per second.
            m_AlphaRatio += Time.deltaTime * Mathf.Pow(5.0f - m_ShowCount, 2.0f);
            
            if (m_AlphaRatio >= 1.0f)
            {
                m_AlphaRatio = 0.0f;
                m_AlphaDir *= -1.0f;
            }
            m_Color = m_MapImage.color;
            if (m_AlphaDir > 0.0f)
            {
                m_Color.a = Util.Lerp.Linear(m_AlphaRatio, 1.0f, 0.0f);
            }
            else
            {
                m_Color.a = Util.Lerp.Linear(1.0f - m_AlphaRatio, 1.0f, 0.0f);
            }
            m_MapImage.color = m_Color;
            // Shows the remaining time rounded down plus one. For example, 4.3 seconds left shows
            // "5" and 0.2 seconds left shows "1".
            m_CoolTimeText.text = ((int)(m_EffectDuration - m_EffectElapseTime + 1.0f)).ToString();
        }

        //消去.
        if (m_EffectElapseTime >= m_EffectDuration)
        {
            FinishAction();
        }
    }
    /// <summary>
    /// Nothing here runs while the game is over, so the tap window, the countdown and the
    /// animations all pause.
    /// </summary>
    private void Update()
    {
        if (Singleton<GameSystem>.Instance.IsGameOver())
        {
            return;
        }

        //      連続タップの判定.//
        if(m_IsClick)
        {
            m_ClickElapseTime += Time.deltaTime;
            if(m_ClickElapseTime >= 0.5f)
            {
                m_ClickCount = 0;
                m_ClickElapseTime = 0.0f;
                m_IsClick = false;
            }
        }

        // Runs before the state switch so the countdown can end the gimmick in any state. The dog
        // bark stops it explicitly.
        UpdateCountDown();
        switch (m_State)
        {
            // Stops the countdown so a barking door is not removed partway through the animation.
            case STATE.DOG_BARK_INIT:
                {
                    m_Color = m_MapImage.color;
                    m_Color.a = 1.0f;
                    m_MapImage.color = m_Color;
                    m_PreviousFrameIndex = 0;
                    m_CurrentFrameIndex = 0;
                    m_BarkCount = 0;
                    m_AnimationFrame = 0.0f;

                    StopCountDown();

                    ChangeState(STATE.DOG_BARK_LOOP);
                    break;
                }
            case STATE.DOG_BARK_LOOP:
                {
                    m_AnimationFrame += Singleton<GameSystem>.Instance.GetAnimationFrameRate();
                    // Each time the frame counter passes 2 it wraps to 0 and one bark cycle is
                    // counted.
                    if (m_AnimationFrame > 2.0f)
                    {
                        //リセット.
                        m_AnimationFrame = 0.0f;
                        ++m_BarkCount;
                    }

                    //ローテーション.
                    m_PreviousFrameIndex = m_CurrentFrameIndex;
                    m_CurrentFrameIndex = (int)m_AnimationFrame;
                    //0: 通常画像
                    //1: ワワン
                    //2: 扉オープン
                    if (m_PreviousFrameIndex - m_CurrentFrameIndex != 0)
                    {

                        // The bark sound plays each time the integer frame changes to 1, so once
                        // per cycle.
                        if (m_CurrentFrameIndex == 1)
                        {
                            Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_29_DOG_BARK, 0.5f);
                        }

                        // Even frames show sprite variant 2 and odd frames show variant 3.
                        m_MapImage.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite((int)MapGimicId.DOG_BARK_DOOR, 2 + ((int)m_AnimationFrame % 2));
                        m_MapImage.SetNativeSize();
                    }

                    // After three cycles the door fades out, and FinishAction then resets the
                    // tile.
                    if (m_BarkCount >= 3)
                    {
                        ChangeState(STATE.DISAPPEAR_INIT);
                    }
                    
                    break;
                }

            // Unlike the normal dog, the countdown is not stopped here.
            case STATE.SUPER_DOG_BARK_INIT:
                {
                    m_Color = m_MapImage.color;
                    m_Color.a = 1.0f;
                    m_MapImage.color = m_Color;
                    m_PreviousFrameIndex = 0;
                    m_CurrentFrameIndex = 0;
                    m_BarkCount = 0;
                    m_AnimationFrame = 0.0f;

                    ChangeState(STATE.SUPER_DOG_BARK_LOOP);
                    break;
                }
            case STATE.SUPER_DOG_BARK_LOOP:
                {
                    m_AnimationFrame += Singleton<GameSystem>.Instance.GetAnimationFrameRate();
                    if (m_AnimationFrame > 2.0f)
                    {
                        //リセット.
                        m_AnimationFrame = 0.0f;
                        ++m_BarkCount;
                    }

                    //ローテーション.
                    m_PreviousFrameIndex = m_CurrentFrameIndex;
                    m_CurrentFrameIndex = (int)m_AnimationFrame;
                    //0: 通常画像
                    //1: ワワン
                    //2: 扉オープン
                    if (m_PreviousFrameIndex - m_CurrentFrameIndex != 0)
                    {

                        if (m_CurrentFrameIndex == 1)
                        {
                            Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_29_DOG_BARK, 0.5f);
                        }

                        m_MapImage.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite((int)MapGimicId.SUPER_DOG_BARK_DOOR, 2 + ((int)m_AnimationFrame % 2));
                        m_MapImage.SetNativeSize();
                    }

                    // After three cycles the super dog door shows sprite variant 1 and goes idle
                    // in NONE. It stays visible and is not removed.
                    if (m_BarkCount >= 3)
                    {
                        m_MapImage.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite((int)MapGimicId.SUPER_DOG_BARK_DOOR, 1);
                        m_MapImage.SetNativeSize();
                        ChangeState(STATE.NONE);
                    }
                    break;
                }

            // Starts the fade-in from fully transparent.
            case STATE.APPEAR_INIT:
                {
                    //初期化.
                    m_EffectRatio = 0.0f;

                    m_Color = m_MapImage.color;
                    m_Color.a = 0.0f;
                    m_MapImage.color = m_Color;
                    ChangeState(STATE.APPEAR_LOOP);
                    break;
                }
            case STATE.APPEAR_LOOP:
                {
                    //0.5秒で不透明度1になる.
                    m_EffectRatio += Time.deltaTime * 2.0f;
                    m_Color = m_MapImage.color;
                    m_Color.a = Util.Lerp.Linear(m_EffectRatio, 0.0f, 1.0f);
                    m_MapImage.color = m_Color;

                    if (m_EffectRatio >= 1.0f)
                    {
                        ChangeState(STATE.NONE);
                    }
                    break;
                }
            case STATE.DISAPPEAR_INIT:
                {
                    //初期化.
                    m_EffectRatio = 0.0f;
                    ChangeState(STATE.DISAPPEAR_LOOP);
                    break;
                }
            // Fades out over 0.5 seconds, then ends the gimmick through FinishAction.
            case STATE.DISAPPEAR_LOOP:
                {
                    //0.5秒で不透明度0になる.消去を待つ.
                    m_EffectRatio += Time.deltaTime * 2.0f;
                    m_Color = m_MapImage.color;
                    m_Color.a = Util.Lerp.Linear(m_EffectRatio, 1.0f, 0.0f);
                    m_MapImage.color = m_Color;
                   

                    if (m_EffectRatio >= 1.0f)
                    {
                        FinishAction();
                    }
                    break;
                }
            // Plays the punch sound once, then shows sprite variants 2 and 3 for frames 0 and 1.
            case STATE.GUARD_INIT:
                {
                    m_AnimationIndex = 0;
                    m_AnimationFrame = 0.0f;
                    Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_17_PUNCH, 0.5f);
                    ChangeState(STATE.GUARD_LOOP);
                    break;
                }
            case STATE.GUARD_LOOP:
                {
                    m_AnimationFrame += Singleton<GameSystem>.Instance.GetAnimationFrameRate();
                    m_AnimationIndex = (int)m_AnimationFrame;

                    // At frame 2 the guard fades out; the disappear state takes over on the next
                    // Update.
                    if (m_AnimationIndex >= 2)
                    {
                        StartDisappearAnimation();
                    }
                    else
                    {
                        m_MapImage.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite(m_GimicId, m_AnimationIndex + 2);
                    }
                    break;
                }
            case STATE.SPRING_INIT:
                {
                    m_AnimationIndex = 0;
                    m_AnimationFrame = 0.0f;
                    ChangeState(STATE.SPRING_LOOP);
                    break;
                }
            // Shows sprite variants 1 to 3 as the integer frame goes from 0 to 2. The fade-out
            // starts when the index reaches 4.
            case STATE.SPRING_LOOP:
                {
                    m_AnimationFrame += Singleton<GameSystem>.Instance.GetAnimationFrameRate();
                    m_AnimationIndex = 1 + (int)m_AnimationFrame;

                    if (m_AnimationIndex >= 4)
                    {
                        StartDisappearAnimation();
                    }
                    else
                    {
                        m_MapImage.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite(m_GimicId, m_AnimationIndex);
                    }
                    break;
                }
            case STATE.BANANA_INIT:
                {
                    m_AnimationIndex = 0;
                    m_AnimationFrame = 0.0f;
                    ChangeState(STATE.BANANA_LOOP);
                    break;
                }
            // Shows variants 1 and 2. The fade-out starts when the index reaches 3.
            case STATE.BANANA_LOOP:
                {
                    m_AnimationFrame += Singleton<GameSystem>.Instance.GetAnimationFrameRate();
                    m_AnimationIndex = 1 + (int)m_AnimationFrame;

                    if (m_AnimationIndex >= 3)
                    {
                        StartDisappearAnimation();
                    }
                    else
                    {
                        m_MapImage.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite(m_GimicId, m_AnimationIndex);
                    }
                    break;
                }
            case STATE.BOND_FLOW_INIT:
                {
                    m_AnimationIndex = 0;
                    m_AnimationFrame = 0;
                    ChangeState(STATE.BOND_FLOW_LOOP);
                    break;
                }
            // Alternates between variants 1 and 2 until the frame counter reaches 6. It then
            // starts the countdown, shows variant 3 and goes idle until the countdown removes it.
            case STATE.BOND_FLOW_LOOP:
                {
                    m_AnimationFrame += Singleton<GameSystem>.Instance.GetAnimationFrameRate();
                    m_AnimationIndex = 1 + ((int)m_AnimationFrame % 2);
                    if(m_AnimationFrame >= 6.0f)
                    {
                        StartCountDown();
                        m_MapImage.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite(m_GimicId, 3);

                        ChangeState(STATE.NONE);
                    }
                    else
                    {
                        m_MapImage.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite(m_GimicId, m_AnimationIndex);
                    }
                    break;
                }
        }

	}

    /// <summary>
    /// Each Start* method only sets the state. The animation begins on the next Update.
    /// </summary>
    public void StartDogAnimation()
    {
        ChangeState(STATE.DOG_BARK_INIT);
    }
    public void StartSuperDogAnimation()
    {
        ChangeState(STATE.SUPER_DOG_BARK_INIT);
    }

    /// <summary>
    /// The tile's state will be reset when the fade ends.
    /// </summary>
    public void StartDisappearAnimation()
    {
        ChangeState(STATE.DISAPPEAR_INIT);
        m_IsDisappearOnly = false;
    }
    /// <summary>
    /// The fade only hides the object and leaves the tile's state as it is.
    /// </summary>
    public void StartDisappearOnlyAnimation()
    {
        ChangeState(STATE.DISAPPEAR_INIT);
        m_IsDisappearOnly = true;
    }
    public void StartAppearAnimation()
    {
        ChangeState(STATE.APPEAR_INIT);
    }
    public void StartPunchGuard()
    {
        ChangeState(STATE.GUARD_INIT);
    }
    public void StartSpring()
    {
        ChangeState(STATE.SPRING_INIT);
    }
    public void StartBanana()
    {
        ChangeState(STATE.BANANA_INIT);
    }
    public int GetGimicId()
    {
        return m_GimicId;
    }
    public IntVector2 GetPoint()
    {
        return m_CurrentPoint;
    }

    /// <summary>
    /// Moves the object only. m_CurrentPoint is not changed, so tile lookups still use the point
    /// from SetPoint.
    /// </summary>
    public void SetPosition(Vector3 position)
    {
        this.transform.localPosition = position;
    }
    public void SetActiveObject(bool active)
    {
        this.gameObject.SetActive(active);
    }
    private void ChangeState(STATE state)
    {
        m_State = state;
    }
    /// <summary>
    /// Removes the gimmick after a double tap. Nothing happens while the tile's gimmick is
    /// disappearing, has an NPC on it, or is in use.
    /// </summary>
    public void DeleteGimic()
    {
        var stateData = m_MapViewController.GetMapPieceObject(m_CurrentPoint).GetStateData();
        if (stateData.IsOnGimicDisappear)
        {
            return;
        }
        if (stateData.IsNpcOn)
        {
            return;
        }
        if(stateData.IsOnUseGimic)
        {
            return;
        }

        // Only ladder, dog door, punch guard, spring and bond can be deleted. Any other id on the
        // tile is ignored.
        switch (stateData.GimicId)
        {
            case (int)MapGimicId.LADDER:
            case (int)MapGimicId.DOG_BARK_DOOR:
            case (int)MapGimicId.PUNCH_GUARD:
            case (int)MapGimicId.SPRING:
            case (int)MapGimicId.BOND:
                {
                    StopCountDown();
                    StartDisappearAnimation();
                    // The tile is freed at once, while the 0.5-second fade plays. FinishAction
                    // resets it again when the fade ends.
                    stateData.Reset();
                    // The deletion is recorded under this object's m_GimicId, not the tile's
                    // GimicId.
                    Singleton<GameSystem>.Instance.GetGameRecordData().AddDeleteGimicCount(m_GimicId);
                    Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_39_ITEM_DELETE, 0.8f);
                    break;
                }
            
        }
    }

    /// <summary>
    /// Taps are ignored during the tutorial. Otherwise each tap counts toward the double tap, with
    /// the window handled in Update.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if(Singleton<GameSystem>.Instance.IsTutorial)
        {
            return;
        }

        m_IsClick = true;
        ++m_ClickCount;
        if(m_ClickCount >= 2)
        {
            DeleteGimic();
        }
    }
}
