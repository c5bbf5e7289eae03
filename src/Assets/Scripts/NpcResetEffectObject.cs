/*
 * Shows a fan sliding in with wind streaks, flips its sprite every frame, and slides it back out
 * once at least 2 seconds have passed and the NPC view reports its reset finished. StartAnimation
 * activates the object and Update runs the states, while a shared tail handles the sprite flip and
 * the timer in every state except the hide states.
 */
using UnityEngine;
using UnityEngine.UI;

public class NpcResetEffectObject : MonoBehaviour
{
    // 状態定義.
    public enum STATE
    {
        NONE,
        SHOW_FAN_INIT,
        SHOW_FAN_LOOP,
        HIDE_FAN_INIT,
        HIDE_FAN_LOOP,
        BLOW_WIND_INIT,
        BLOW_WIND_LOOP,
    }

    /// <summary>
    /// Only indices 0 and 1 are used, because the fan alternates between two frames.
    /// </summary>
    [SerializeField]
    private Sprite[] m_FanSprites;

    [SerializeField]
    private Image m_FanImage;

    [SerializeField]
    private WindEffectObject[] m_WindObjects;

    private STATE m_State;

    /// <summary>
    /// Progress from 0 to 1 for the fan slide-in and slide-out.
    /// </summary>
    private float m_Ratio;
    private float m_Time;

    /// <summary>
    /// Accumulates the game's animation frame rate; its integer part picks the fan sprite.
    /// </summary>
    private float m_AnimationFrame;
    private int m_AnimationIndex;

    public void Init()
    {
        for (int i = 0; i < m_WindObjects.Length; i++)
        {
            m_WindObjects[i].Init();
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// m_Time is reset again in SHOW_FAN_INIT.
    /// </summary>
    public void StartAnimation()
    {
        m_Time = 0.0f;

        gameObject.SetActive(true);
        ChangeState(STATE.SHOW_FAN_INIT);
    }

    /// <summary>
    /// ステートの変更.
    /// </summary>
    /// <param name="state">ステート</param>
    private void ChangeState(STATE state)
    {
        m_State = state;
    }

    private void Update()
    {
        switch (m_State)
        {
            case STATE.SHOW_FAN_INIT:
                m_Time = 0.0f;
                m_Ratio = 0.0f;

                for (int i = 0; i < m_WindObjects.Length; i++)
                {
                    // Each wind row sits 110 units below the previous one, starting at y = 400
                    // (row 1 at 290, row 2 at 180), and travels from x = 0 to x = 2000.
                    var startPosition = new Vector3(0.0f, 400.0f - (110.0f * i), 0.0f);
                    var endPosition = new Vector3(2000.0f, 400.0f - (110.0f * i), 0.0f);

                    m_WindObjects[i].StartAnimation(startPosition, endPosition);
                }

                ChangeState(STATE.SHOW_FAN_LOOP);
                break;

            case STATE.SHOW_FAN_LOOP:
                // The fan slides from x = -220 to -50 over 0.2 seconds.
                m_Ratio += (Time.deltaTime * 5.0f);
                if (m_Ratio >= 1.0f)
                {
                    m_Ratio = 1.0f;
                    // After NONE, the shared tail still runs every frame, so the fan keeps
                    // flipping until the hide condition is met.
                    ChangeState(STATE.NONE);
                }

                m_FanImage.transform.localPosition = Util.Lerp.Linear(m_Ratio, new Vector3(-220.0f, 0.0f, 0.0f), new Vector3(-50.0f, 0.0f, 0.0f));
                break;

            case STATE.HIDE_FAN_INIT:
                // Re-running Init on each wind object stops the streaks as the fan retracts.
                m_Ratio = 0.0f;

                for (int i = 0; i < m_WindObjects.Length; i++)
                {
                    m_WindObjects[i].Init();
                }

                ChangeState(STATE.HIDE_FAN_LOOP);
                break;

            case STATE.HIDE_FAN_LOOP:
                m_Ratio += (Time.deltaTime * 5.0f);
                if (m_Ratio >= 1.0f)
                {
                    m_Ratio = 1.0f;

                    gameObject.SetActive(false);
                    ChangeState(STATE.NONE);
                }

                // Uses 1 − ratio, so the fan slides back from -50 to -220.
                m_FanImage.transform.localPosition = Util.Lerp.Linear((1.0f - m_Ratio), new Vector3(-220.0f, 0.0f, 0.0f), new Vector3(-50.0f, 0.0f, 0.0f));
                break;
        }

        // While hiding, the tail is skipped, so the hide cannot restart and the timer stops.
        if (m_State == STATE.HIDE_FAN_INIT)
        {
            return;
        }

        if (m_State == STATE.HIDE_FAN_LOOP)
        {
            return;
        }

        m_AnimationFrame += Singleton<GameSystem>.Instance.GetAnimationFrameRate();
        // With a rate of 0.5 per frame, the values 0.5, 1.0, 1.5 and 2.0 give indices 0, 1, 1 and
        // 0, and at 2.0 the frame resets to 0.
        m_AnimationIndex = (int)m_AnimationFrame % 2;

        if (m_AnimationFrame >= 2.0f)
        {
            m_AnimationFrame = 0.0f;
        }

        m_FanImage.sprite = m_FanSprites[m_AnimationIndex];

        m_Time += Time.deltaTime;

        // Both conditions must hold together; the check also runs during the slide-in, so the hide
        // can begin before the fan is fully out.
        if (m_Time >= 2.0f && Singleton<ViewControllerManager>.Instance.NpcViewController.IsFinishNpcReset() == true)
        {
            ChangeState(STATE.HIDE_FAN_INIT);
        }
    }
}
