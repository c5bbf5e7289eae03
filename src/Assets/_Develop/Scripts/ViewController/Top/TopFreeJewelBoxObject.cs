/*
 * Runs the free jewel box on the top screen as a per-frame state machine. The box sits idle with a
 * countdown, wobbles while a reward is available, opens when tapped, waits on a dialog, and then
 * flies a jewel image to the jewel counter. SetFreeBonusBox reads the last claim time from user
 * data and adds a cooldown from the game defines. Update shows the countdown until that time
 * passes, then arms the box. The dialog's claim callback records a new claim time and starts the
 * flight. The end of the flight credits the jewels, refreshes the counter, saves and returns to
 * NONE.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopFreeJewelBoxObject : MonoBehaviour
{
    /// <summary>
    /// The states come in INIT/LOOP pairs: each INIT case in Update does its setup in one frame and
    /// then moves to its LOOP. DIALOG_LOOP has no case, so the object waits there until a dialog
    /// callback changes the state.
    /// </summary>
    public enum STATE
    {
        NONE,               // 何もしていない

        AVAILABLE_INIT,     // 利用可能状態初期化
        AVAILABLE_LOOP,     // 利用可能状態に入る
        
        OPEN_BOX_INIT,      // 箱が開いている状態初期化
        OPEN_BOX_LOOP,      // 箱が開いている状態に入る

        DIALOG_INIT,        // ダイアログを開いた状態初期化
        DIALOG_LOOP,        // ダイアログを開いた状態に入る

        GET_JEWEL_INIT,     // 無料ジュエルゲット初期化
        GET_JEWEL_LOOP,     // 無料ジュエルゲット状態に入る
    }

    [SerializeField]
    private Image m_ImageBox = null;

    [SerializeField]
    private Image m_ImageJewel = null;

    [SerializeField]
    private Text m_Message = null;

    private STATE m_State;
    private float m_Ratio;
    private float m_Direction;
    private Vector3 m_StartPosition;
    private Vector3 m_EndPosition;
    /// <summary>
    /// Unix timestamps of the last claim and of when the next claim opens; a last-claim value of 0
    /// means no claim yet.
    /// </summary>
    private long m_GotJewelTime;
    private long m_NextGetJewelTime;
    /// <summary>
    /// Set in AVAILABLE_INIT and cleared by a tap; while it is true, Update stops writing the
    /// countdown, so the "TAP!!" text stays.
    /// </summary>
    private bool m_IsPossibleGetJewel;
    /// <summary>
    /// Keeps Update from showing the countdown or arming the box until SetFreeBonusBox has loaded
    /// the times.
    /// </summary>
    private bool m_IsFinishSet;

    /// <summary>
    /// Jewel amount handed over by the dialog; it is credited only when the flight finishes.
    /// </summary>
    private int m_GetJewelCount;

    public void Init()
    {
        this.m_Ratio = 0;
        this.m_GotJewelTime = 0;
        this.m_NextGetJewelTime = 0;
        this.m_GetJewelCount = 0;
        this.m_IsPossibleGetJewel = false;
        this.m_IsFinishSet = false;
        // The state is reset to NONE before SetFreeBonusBox, so that call can still raise it to
        // AVAILABLE_INIT if the cooldown is over.
        this.ChangeState(STATE.NONE);

        this.SetFreeBonusBox();

        this.m_ImageJewel.gameObject.SetActive(false);

        this.m_ImageBox.sprite = Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.GetSpriteFreeJewelBox(0);

        this.SetActiveBox(true);
    }

    public void SetActiveBox(bool active)
    {
        this.gameObject.SetActive(active);
    }

    /// <summary>
    /// Any state from OPEN_BOX_INIT through GET_JEWEL_LOOP counts as animating; idle and available
    /// do not.
    /// </summary>
    public bool IsAnimation()
    {
        switch (this.m_State)
        {
            case STATE.NONE:
            case STATE.AVAILABLE_INIT:
            case STATE.AVAILABLE_LOOP: 
                return false;
            default:
                return true;
        }
    }

    public void SetFreeBonusBox()
    {
        this.m_Message.gameObject.SetActive(true);
        this.m_GotJewelTime = Singleton<GameSystem>.Instance.GetUserData().FreeJewelBonusTime;
        // Example: with a last claim at 1000 and a define of 600, the next claim opens at 1600,
        // and once now is past 1600 the box becomes available.
        this.m_NextGetJewelTime = this.m_GotJewelTime + MasterData.GameDefines.GetByKey("KEY_TIME_BONUS_TIME");

        // With no claim yet, the box is available at once, whatever the timestamp comparison
        // gives; if neither check passes, the state stays as it was.
        if(this.m_GotJewelTime == 0)
        {
            this.ChangeState(STATE.AVAILABLE_INIT);
        }

        if(this.m_NextGetJewelTime < TimeUtil.GetNowUnixTimeStamp())
        {
            this.ChangeState(STATE.AVAILABLE_INIT);
        }

        this.m_IsFinishSet = true;
    }

    private void Update()
    {
        if (this.m_IsFinishSet)
        {
            if (!this.m_IsPossibleGetJewel)
            {
                // Only the Minutes and Seconds parts of the remaining time go into the text.
                var diffTime = TimeUtil.GetRemainTimeFromNowTime(this.m_NextGetJewelTime);
                this.m_Message.text = string.Format(MasterData.TextResources.GetByKey("FREE_JEWEL_LEFT_TIME"), diffTime.Minutes, diffTime.Seconds);
            }
            if (this.m_NextGetJewelTime < TimeUtil.GetNowUnixTimeStamp())
            {
                // The NONE check keeps this from interrupting an open or flight sequence. After a
                // claim the flight ends in NONE, so the box re-arms here once the new cooldown
                // passes.
                if (this.m_NextGetJewelTime != 0 && this.m_State == STATE.NONE)
                {
                    this.ChangeState(STATE.AVAILABLE_INIT);
                }
            }
        }

        switch (this.m_State)
        {
            case STATE.AVAILABLE_INIT:
                this.m_IsPossibleGetJewel = true;
                this.m_Message.text = "TAP!!";
                this.m_Ratio = 0;
                this.m_Direction = 1;
                this.ChangeState(STATE.AVAILABLE_LOOP);
                break;
            case STATE.AVAILABLE_LOOP:
                // The ratio rises by 5 per second, so each half-swing takes 0.2 s. At 1 it resets
                // and the direction flips, so the angle sweeps from 355 to 365 and back: 5 degrees
                // either side of upright.
                this.m_Ratio += Time.deltaTime * 5;
                
                if (this.m_Ratio >= 1)
                {
                    this.m_Direction *= -1;
                    this.m_Ratio = 0;
                }

                float angle = 0;
                if (this.m_Direction > 0)
                {
                    angle = Util.Lerp.Linear(this.m_Ratio, 355, 365);
                }
                else
                {
                    angle = Util.Lerp.Linear(1 - this.m_Ratio, 355, 365);
                }

                m_ImageBox.transform.localRotation = Quaternion.Euler(0, 0, angle);
                
                break;
            case STATE.OPEN_BOX_INIT:
                this.m_Ratio = 0;
                this.m_GetJewelCount = 0;
                // Puts the box back upright after the wobble.
                this.m_ImageBox.transform.localRotation = Quaternion.identity;
                this.m_ImageJewel.transform.localScale = Vector3.one;
                this.m_ImageJewel.transform.localPosition = Vector3.zero;
                this.m_StartPosition = Vector3.zero;
                this.m_EndPosition = new Vector3(0, 120, 0);
                this.m_ImageBox.sprite = Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.GetSpriteFreeJewelBox(1);
                this.ChangeState(STATE.OPEN_BOX_LOOP);
                break;
            case STATE.OPEN_BOX_LOOP:
                // This case runs for one frame: the state moves to DIALOG_INIT before Show, so the
                // dialog is not shown again on the next frame.
                this.m_Ratio = 1;

                this.ChangeState(STATE.DIALOG_INIT);
                Singleton<DialogManager>.Instance.FreeJewelBoxDialog.Show(
                    (int getJewel) =>
                    {
                        // Claim path: stores the amount, starts the flight, and writes now as the
                        // claim time into user data; that data is saved when the flight ends.
                        this.m_GetJewelCount = getJewel;
                        this.ChangeState(STATE.GET_JEWEL_INIT);
                        Singleton<TapjoyManager>.Instance.Tracking("bonus", "bonus-free_jewel", 1);
                        this.m_GotJewelTime = TimeUtil.GetNowUnixTimeStamp();
                        this.m_NextGetJewelTime = this.m_GotJewelTime + MasterData.GameDefines.GetByKey("KEY_TIME_BONUS_TIME");
                        Singleton<GameSystem>.Instance.GetUserData().FreeJewelBonusTime = this.m_GotJewelTime;
                        this.m_Message.gameObject.SetActive(true);
                        this.m_ImageBox.sprite = Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.GetSpriteFreeJewelBox(0);
                    },
                    () =>
                    {
                        this.Init();
                        this.SetFreeBonusBox();
                    });
                break;
            case STATE.DIALOG_INIT:
                this.ChangeState(STATE.DIALOG_LOOP);
                break;

            case STATE.GET_JEWEL_INIT:
                this.m_Ratio = 0;
                this.m_ImageJewel.gameObject.SetActive(true);
                this.m_ImageJewel.transform.localRotation = Quaternion.identity;
                // The flight goes from the jewel image's world position to the world position of
                // the jewel counter icon.
                this.m_StartPosition = m_ImageJewel.transform.position;
                this.m_EndPosition = Singleton<ViewControllerManager>.Instance.TopJewelVeiwController.GetJewelPosition();
                this.ChangeState(STATE.GET_JEWEL_LOOP);
                break;
            case STATE.GET_JEWEL_LOOP:
                // At 1.5 per second, the flight takes about 0.67 s.
                this.m_Ratio += Time.deltaTime * 1.5f;
                if (this.m_Ratio >= 1)
                {
                    // The ratio is clamped so the lerp below lands the jewel exactly on the
                    // counter; the state becomes NONE, so this block runs only once.
                    this.m_Ratio = 1;
                    Singleton<GameSystem>.Instance.AddGetFreeJewel(this.m_GetJewelCount);
                    Singleton<ViewControllerManager>.Instance.TopJewelVeiwController.UpdateJewel();
                    Singleton<ViewControllerManager>.Instance.TopJewelVeiwController.StartEffect();
                    Singleton<GameSystem>.Instance.SaveData();
                    Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_5_GET_JEWEL, 0.5f);
                    this.m_ImageJewel.gameObject.SetActive(false);
                    this.ChangeState(STATE.NONE);
                }
                
                // x and y are eased with different functions, so the jewel does not travel in a
                // straight line.
                float x = Util.Lerp.EaseInQuad(this.m_Ratio, this.m_StartPosition.x, this.m_EndPosition.x);
                float y = Util.Lerp.EaseOutQuad(this.m_Ratio, this.m_StartPosition.y, this.m_EndPosition.y);
                this.m_ImageJewel.transform.position = new Vector3(x, y, 0);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Taps are ignored while the bonus box controller reports an animation. The open sound still
    /// plays on an unavailable tap, but only an available tap starts the sequence.
    /// </summary>
    public void OnClickBox()
    {
        if (Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.IsPlayAnimation())
        {
            return;
        }

        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_4_PRESENT_BOX_OPEN, 0.5f);

        if (!this.m_IsPossibleGetJewel)
        {
            return;
        }

        this.ChangeState(STATE.OPEN_BOX_INIT);
        // Cleared at once, so repeat taps cannot restart the sequence; the message stays hidden
        // until the claim callback shows it.
        this.m_IsPossibleGetJewel = false;
        this.m_Message.gameObject.SetActive(false);
    }

    private void ChangeState(STATE state)
    {
        this.m_State = state;
    }
}
