/*
 * Runs the in-game tutorial as a state machine that advances once per Update, but only while
 * GameSystem reports tutorial mode. Most steps come in pairs. An _INIT state sets up the
 * description box, arrow, finger hint and selectable slot, then hands over to its _LOOP state. The
 * _LOOP state either waits on the shared m_ElapsedTime timer or idles until ShowTutorial, a dialog
 * callback or the OK button sets the next state. During placement steps, IsPossibleSetGimic limits
 * which tiles accept a gimic. After the state step each frame, the arrow bob animation runs
 * whenever m_IsArrowAnimation is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TutorialManager : Singleton<TutorialManager>
{
  public enum STATE
  {
    NONE,

    START_INIT,
    START_LOOP,

    SET_LADDER_INIT,
    SET_LADDER_LOOP,

    AFTER_SET_LADDER_INIT,
    AFTER_SET_LADDER_LOOP,

    HIT_INIT,
    HIT_LOOP,

    AFTER_HIT_INIT,
    AFTER_HIT_LOOP,

    SET_DOG_INIT,
    SET_DOG_LOOP,

    AFTER_SET_DOG_INIT,
    AFTER_SET_DOG_LOOP,

    MISS_INIT,
    MISS_LOOP,

    DECREASE_HEART_INIT,
    DECREASE_HEART_LOOP,

    ALL_BOMB_DESCRIPTION_INIT,
    ALL_BOMB_DESCRIPTION_LOOP,
    SHOW_BOMB_DESCRIPTION,

    ALL_BOMB_INIT,
    ALL_BOMB_LOOP,

    AFTER_ALL_BOMB_INIT,
    AFTER_ALL_BOMB_LOOP,

    DESCRIPTION_INIT,
    DESCRIPTION_LOOP,

    FINISH,
  }

  [SerializeField]
  private GameObject m_DescriptionParent = null;

  [SerializeField]
  private Text m_DescriptionText = null;

  [SerializeField]
  private Text m_Arrow = null;

  [SerializeField]
  private GameObject m_FingerObject = null;

  [SerializeField]
  private Image m_FingerPickUpImage = null;

  [SerializeField]
  private Image m_HeartMinus = null;

  /// <summary>
  /// Current step; Update has no case for NONE or FINISH, so in those states only the arrow
  /// animation can still run.
  /// </summary>
  private STATE m_State = STATE.NONE;

  /// <summary>
  /// One timer shared by every waiting step; each step that waits zeroes it in its _INIT (or in
  /// DECREASE_HEART_INIT) before the _LOOP accumulates it.
  /// </summary>
  private float m_ElapsedTime = 0f;
  /// <summary>
  /// Arrow bob progress in 0..1, advanced by unscaled seconds; m_ArrowAnimationDir picks whether it
  /// maps start→end or end→start.
  /// </summary>
  private float m_ArrowAnimationRatio = 0f;
  private float m_ArrowAnimationDir = 1f;
  private bool m_IsArrowAnimation = false;
  /// <summary>
  /// Local positions the arrow moves between, set per step: downward (0,-50) for placement and hit
  /// hints, leftward (-50,0) for the miss hint.
  /// </summary>
  private Vector3 m_StartAnimationPosition = Vector3.zero;
  private Vector3 m_EndAnimationPosition = Vector3.zero;
  /// <summary>
  /// Finger sweep progress in 0..1 from the selection slot (m_FingerStartPosition) to the target
  /// tile (m_FingerEndPosition); it wraps back to 0 to repeat.
  /// </summary>
  private float m_FingerAnimationRatio = 0f;
  private Vector3 m_FingerStartPosition = Vector3.zero;
  private Vector3 m_FingerEndPosition = Vector3.zero;

  /// <summary>
  /// Counts HIT_INIT entries; AFTER_HIT_LOOP only moves on to the dog step when this is exactly 1.
  /// </summary>
  private int m_HitCount = 0;
  /// <summary>
  /// Init sets this to 1 and DESCRIPTION_INIT increments it before checking, so tip 2 is shown once
  /// and the next pass reaches 3 and finishes.
  /// </summary>
  private int m_TipCount = 0;

  public readonly IntVector2 NPC_POINT_1 = new IntVector2(8, 3);
  public readonly IntVector2 NPC_POINT_2 = new IntVector2(9, 3);
  public readonly IntVector2 NPC_POINT_3 = new IntVector2(11, 3);
  public readonly IntVector2 NPC_POINT_DEFAULT = new IntVector2(14, 3);

  /// <summary>
  /// Grid points used to place the finger target and description box; LADDER_POINT and DOG_POINT
  /// are also the only tiles IsPossibleSetGimic accepts in their steps.
  /// </summary>
  public readonly IntVector2 LADDER_POINT = new IntVector2(5, 3);
  public readonly IntVector2 BOMB_POINT = new IntVector2(5, 2);
  public readonly IntVector2 ALL_BOMB_POINT = new IntVector2(6, 2);
  public readonly IntVector2 DOG_POINT = new IntVector2(2, 2);
  public readonly IntVector2 MISS_POINT = new IntVector2(1, 2);

  public readonly int NPC_MAX_COUNT = 3;

  public bool IsHelpTutorial = false;

  /// <summary>
  /// Returns to the idle NONE state and hides the description box, finger and heart icon; a later
  /// ShowTutorial call is needed to start any step.
  /// </summary>
  public void Init()
  {
    m_State = STATE.NONE;
    m_ElapsedTime = 0f;
    m_HitCount = 0;
    m_TipCount = 1;

    m_DescriptionParent.SetActive(false);
    m_FingerObject.SetActive(false);
    m_HeartMinus.gameObject.SetActive(false);

    ChangeState(STATE.NONE);
  }

  private void Update()
  {
    // Outside tutorial mode, the whole machine is frozen, including the arrow animation below.
    if (!Singleton<GameSystem>.Instance.IsTutorial)
    {
      return;
    }

    switch (m_State)
    {
    case STATE.START_INIT:
      {
        m_HitCount = 0;
        m_ElapsedTime = 0f;
        ChangeState(STATE.START_LOOP);
      }
      break;

    // Uses scaled Time.deltaTime, so this 2 s wait follows game time; fast-forward is hidden
    // before the ladder step begins.
    case STATE.START_LOOP:
      {
        m_ElapsedTime += Time.deltaTime;

        if (m_ElapsedTime >= 2f)
        {
          Singleton<ViewControllerManager>.Instance.FastForwardViewController.SetActive(false);

          ChangeState(STATE.SET_LADDER_INIT);
        }
      }
      break;

    // Pauses the game and enables only selection slot 0, so the player can act only on the ladder;
    // the finger is offset by (1,-1) from both the slot and the tile.
    case STATE.SET_LADDER_INIT:
      {
        m_IsArrowAnimation = true;

        m_StartAnimationPosition = Vector3.zero;
        m_EndAnimationPosition = new Vector3(0f, -50f, 0f);

        m_FingerPickUpImage.sprite = Singleton<ResourceManager>.Instance.GetGimicIconSprite(101);
        m_FingerStartPosition = Singleton<ViewControllerManager>.Instance.GimicSelectViewController.GetPositionSelectObject(0) + new Vector3(1f, -1f, 0f);
        m_FingerEndPosition = Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPiecePositionForTutorial(LADDER_POINT) + new Vector3(1f, -1f, 0f);
        m_FingerObject.transform.position = m_FingerStartPosition;

        m_DescriptionParent.SetActive(true);
        m_FingerObject.SetActive(true);
        // The description box sits 2 units above the ladder tile, with a downward arrow pointing
        // at it.
        SetDescription(MasterData.TextResources.GetByKey("TUTORIAL_LADDER_SET"), "↓", Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPiecePositionForTutorial(LADDER_POINT) + new Vector3(0f, 2f, 0f));

        Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableSelectObject(0, true);
        Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableTouch(true);

        Singleton<GameSystem>.Instance.Pause();

        ChangeState(STATE.SET_LADDER_LOOP);
      }
      break;

    // Holds here until ShowTutorial moves on to AFTER_SET_LADDER_INIT.
    case STATE.SET_LADDER_LOOP:
      {
        // Advances per Update call rather than by elapsed time; if GetTargetFrameRatio returns 1,
        // one sweep takes 100 frames before wrapping to 0.
        m_FingerAnimationRatio += 0.01f * Singleton<GameSystem>.Instance.GetTargetFrameRatio();
        if (m_FingerAnimationRatio >= 1f)
        {
          m_FingerAnimationRatio = 0f;
        }

        // x and y use different easing functions of the same ratio.
        float x = Util.Lerp.EaseOutQuad(m_FingerAnimationRatio, m_FingerStartPosition.x, m_FingerEndPosition.x);
        float y = Util.Lerp.EaseInQuad(m_FingerAnimationRatio, m_FingerStartPosition.y, m_FingerEndPosition.y);
        m_FingerObject.transform.position = new Vector3(x, y, 0f);
      }
      break;

    // Reverses SET_LADDER_INIT: resumes the game, disables slot 0 and touch, hides the hints, and
    // shows fast-forward again.
    case STATE.AFTER_SET_LADDER_INIT:
      {
        Singleton<GameSystem>.Instance.Resume();
        Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableSelectObject(0, false);
        Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableTouch(false);
        m_DescriptionParent.SetActive(false);
        m_FingerObject.SetActive(false);

        Singleton<ViewControllerManager>.Instance.FastForwardViewController.SetActive(true);

        ChangeState(STATE.AFTER_SET_LADDER_LOOP);
      }
      break;

    // Idle until the next ShowTutorial call.
    case STATE.AFTER_SET_LADDER_LOOP:
      {
      }
      break;

    // No pause here; the hit hint reuses the description box with its arrow above BOMB_POINT and
    // is shown for 1 s of scaled time.
    case STATE.HIT_INIT:
      {
        m_HitCount++;

        m_IsArrowAnimation = true;
        m_DescriptionParent.SetActive(true);
        SetDescription(MasterData.TextResources.GetByKey("TUTORIAL_NPC_DESTROY"), "↓", Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPiecePositionForTutorial(BOMB_POINT) + new Vector3(0f, 2f, 0f));

        m_ElapsedTime = 0f;
        ChangeState(STATE.HIT_LOOP);
      }
      break;

    case STATE.HIT_LOOP:
      {
        m_ElapsedTime += Time.deltaTime;

        if (m_ElapsedTime >= 1f)
        {
          Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableSelectObject(0, false);
          Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableTouch(false);
          m_DescriptionParent.SetActive(false);
          m_FingerObject.SetActive(false);

          ChangeState(STATE.AFTER_HIT_INIT);
        }
      }
      break;

    case STATE.AFTER_HIT_INIT:
      {
        m_ElapsedTime = 0f;
        ChangeState(STATE.AFTER_HIT_LOOP);
      }
      break;

    // After 1.2 s, only the first hit leads to the dog step; on later hits the machine stays here.
    // This is also the only state from which ShowTutorial accepts MISS_INIT.
    case STATE.AFTER_HIT_LOOP:
      {
        m_ElapsedTime += Time.deltaTime;

        if (m_ElapsedTime >= 1.2f)
        {
          if (m_HitCount == 1)
          {
            Singleton<ViewControllerManager>.Instance.FastForwardViewController.SetActive(false);

            ChangeState(STATE.SET_DOG_INIT);
          }
        }
      }
      break;

    // Mirrors the ladder step using slot 1, sprite 102 and DOG_POINT.
    case STATE.SET_DOG_INIT:
      {
        m_IsArrowAnimation = true;

        m_StartAnimationPosition = Vector3.zero;
        m_EndAnimationPosition = new Vector3(0f, -50f, 0f);

        m_FingerPickUpImage.sprite = Singleton<ResourceManager>.Instance.GetGimicIconSprite(102);
        m_FingerStartPosition = Singleton<ViewControllerManager>.Instance.GimicSelectViewController.GetPositionSelectObject(1) + new Vector3(1f, -1f, 0f);
        m_FingerEndPosition = Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPiecePositionForTutorial(DOG_POINT) + new Vector3(1f, -1f, 0f);
        m_FingerObject.transform.position = m_FingerStartPosition;

        m_DescriptionParent.SetActive(true);
        m_FingerObject.SetActive(true);
        SetDescription(MasterData.TextResources.GetByKey("TUTORIAL_DOG_SET"), "↓", new Vector3(85f, -20f, 0f));
        // This replaces the position given to SetDescription just above, so the box ends up 2
        // units above DOG_POINT.
        m_DescriptionParent.transform.position = Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPiecePositionForTutorial(DOG_POINT) + new Vector3(0f, 2f, 0f);

        Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableSelectObject(1, true);
        Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableTouch(true);

        Singleton<GameSystem>.Instance.Pause();

        ChangeState(STATE.SET_DOG_LOOP);
      }
      break;

    case STATE.SET_DOG_LOOP:
      {
        m_FingerAnimationRatio += 0.01f * Singleton<GameSystem>.Instance.GetTargetFrameRatio();
        if (m_FingerAnimationRatio >= 1f)
        {
          m_FingerAnimationRatio = 0f;
        }

        float x = Util.Lerp.EaseOutQuad(m_FingerAnimationRatio, m_FingerStartPosition.x, m_FingerEndPosition.x);
        float y = Util.Lerp.EaseInQuad(m_FingerAnimationRatio, m_FingerStartPosition.y, m_FingerEndPosition.y);
        m_FingerObject.transform.position = new Vector3(x, y, 0f);
      }
      break;

    // Reverses SET_DOG_INIT for slot 1 and resumes the game.
    case STATE.AFTER_SET_DOG_INIT:
      {
        Singleton<GameSystem>.Instance.Resume();
        Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableSelectObject(1, false);
        Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableTouch(false);
        m_DescriptionParent.SetActive(false);
        m_FingerObject.SetActive(false);

        Singleton<ViewControllerManager>.Instance.FastForwardViewController.SetActive(true);

        ChangeState(STATE.AFTER_SET_DOG_LOOP);
      }
      break;

    case STATE.AFTER_SET_DOG_LOOP:
      {
      }
      break;

    // Pauses the game and points the arrow leftward at MISS_POINT; the text is a fixed literal
    // rather than a text resource.
    case STATE.MISS_INIT:
      {
        Singleton<ViewControllerManager>.Instance.FastForwardViewController.SetActive(false);

        m_IsArrowAnimation = true;

        m_StartAnimationPosition = Vector3.zero;
        m_EndAnimationPosition = new Vector3(-50f, 0f, 0f);

        m_DescriptionParent.SetActive(true);
        SetDescription("MISS!!", "←", Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPiecePositionForTutorial(MISS_POINT) + new Vector3(0f, 2f, 0f));

        m_ElapsedTime = 0f;
        Singleton<GameSystem>.Instance.Pause();
        ChangeState(STATE.MISS_LOOP);
      }
      break;

    case STATE.MISS_LOOP:
      {
        // Counts unscaled time, so the 2 s wait still ends while the game is paused.
        m_ElapsedTime += Time.unscaledDeltaTime;

        if (m_ElapsedTime >= 2f)
        {
          Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableSelectObject(0, false);
          Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableTouch(false);
          m_DescriptionParent.SetActive(false);
          m_FingerObject.SetActive(false);
          m_HeartMinus.gameObject.SetActive(false);

          Singleton<GameSystem>.Instance.Resume();

          // After a miss, the machine parks in the idle AFTER_ALL_BOMB_LOOP state until the next
          // ShowTutorial call.
          ChangeState(STATE.AFTER_ALL_BOMB_LOOP);

          Singleton<ViewControllerManager>.Instance.FastForwardViewController.SetActive(true);
        }
      }
      break;


    case STATE.DECREASE_HEART_INIT:
      {
        m_ElapsedTime = 0f;
        Singleton<ViewControllerManager>.Instance.FastForwardViewController.SetActive(false);

        // Places the minus-heart icon 1.5 units to the right of tile (0,0).
        m_HeartMinus.transform.position = Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPiecePositionForTutorial(new IntVector2(0, 0)) + new Vector3(1.5f, 0f, 0f);
        m_HeartMinus.gameObject.SetActive(true);

        ChangeState(STATE.DECREASE_HEART_LOOP);
      }
      break;

    case STATE.DECREASE_HEART_LOOP:
      {
        // Unscaled, like the miss timer; after 1.5 s the game resumes and the tip dialogs start
        // via DESCRIPTION_INIT.
        m_ElapsedTime += Time.unscaledDeltaTime;

        if (m_ElapsedTime >= 1.5f)
        {
          Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableSelectObject(0, false);
          Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableTouch(false);
          m_DescriptionParent.SetActive(false);
          m_FingerObject.SetActive(false);
          m_HeartMinus.gameObject.SetActive(false);

          Singleton<GameSystem>.Instance.Resume();

          ChangeState(STATE.DESCRIPTION_INIT);
        }

        // Turns elapsed time into an angle in degrees; its sine then blends the heart's scale
        // between 1.3x and 1.6x, giving a pulse.
        float t = Util.Lerp.Linear(m_ElapsedTime, 0f, 360f) * 2f;

        float st = Mathf.Sin(Mathf.PI / 180 * t);
        m_HeartMinus.transform.localScale = Util.Lerp.Linear(st, Vector3.one * 1.3f, Vector3.one * 1.6f);
      }
      break;

    case STATE.ALL_BOMB_DESCRIPTION_INIT:
      {
        m_ElapsedTime = 0f;
        ChangeState(STATE.ALL_BOMB_DESCRIPTION_LOOP);
      }
      break;

    case STATE.ALL_BOMB_DESCRIPTION_LOOP:
      {
        m_ElapsedTime += Time.unscaledDeltaTime;

        // After 6 unscaled seconds, the game is paused and tip 1 is shown. When the dialog invokes
        // the callback, ALL_BOMB_INIT begins; until then SHOW_BOMB_DESCRIPTION idles.
        if (m_ElapsedTime >= 6f)
        {
          Singleton<GameSystem>.Instance.Pause();
          Singleton<DialogManager>.Instance.TipDialog.ShowTutorial(1);
          Singleton<DialogManager>.Instance.TipDialog.SetCallback(() => 
          {
            ChangeState(STATE.ALL_BOMB_INIT);
          });

          ChangeState(STATE.SHOW_BOMB_DESCRIPTION);
        }
      }
      break;

    case STATE.SHOW_BOMB_DESCRIPTION:
      {
      }
      break;

    // Uses slot 6, sprite 401 and ALL_BOMB_POINT with no description box; the game stays paused
    // from the previous step until AFTER_ALL_BOMB_INIT resumes it.
    case STATE.ALL_BOMB_INIT:
      {
        m_IsArrowAnimation = true;

        m_StartAnimationPosition = Vector3.zero;
        m_EndAnimationPosition = new Vector3(0f, -50f, 0f);

        m_FingerPickUpImage.sprite = Singleton<ResourceManager>.Instance.GetGimicIconSprite(401);
        m_FingerStartPosition = Singleton<ViewControllerManager>.Instance.GimicSelectViewController.GetPositionSelectObject(6) + new Vector3(1f, -1f, 0f);
        m_FingerEndPosition = Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPiecePositionForTutorial(ALL_BOMB_POINT) + new Vector3(1f, -1f, 0f);
        m_FingerObject.transform.position = m_FingerStartPosition;

        m_DescriptionParent.SetActive(false);
        m_FingerObject.SetActive(true);

        Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableSelectObject(6, true);
        Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableTouch(true);

        ChangeState(STATE.ALL_BOMB_LOOP);
      }
      break;

    // While here, IsPossibleSetGimic accepts any tile.
    case STATE.ALL_BOMB_LOOP:
      {
        m_FingerAnimationRatio += 0.01f * Singleton<GameSystem>.Instance.GetTargetFrameRatio();
        if (m_FingerAnimationRatio >= 1f)
        {
          m_FingerAnimationRatio = 0f;
        }

        float x = Util.Lerp.EaseOutQuad(m_FingerAnimationRatio, m_FingerStartPosition.x, m_FingerEndPosition.x);
        float y = Util.Lerp.EaseInQuad(m_FingerAnimationRatio, m_FingerStartPosition.y, m_FingerEndPosition.y);
        m_FingerObject.transform.position = new Vector3(x, y, 0f);
      }
      break;

    case STATE.AFTER_ALL_BOMB_INIT:
      {
        Singleton<GameSystem>.Instance.Resume();
        Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableSelectObject(6, false);
        Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetEnableTouch(false);
        m_DescriptionParent.SetActive(false);
        m_FingerObject.SetActive(false);

        ChangeState(STATE.AFTER_ALL_BOMB_LOOP);
      }
      break;

    case STATE.AFTER_ALL_BOMB_LOOP:
      {
      }
      break;

    // Example: with m_TipCount at 1 from Init, the first entry makes it 2 and shows tip 2. The
    // dialog callback or OnClickDescriptionOkButton then re-enters here, making it 3, which hides
    // the dialog and finishes.
    case STATE.DESCRIPTION_INIT:
      {
        m_TipCount++;

        Singleton<ViewControllerManager>.Instance.FastForwardViewController.SetActive(false);

        if (m_TipCount >= 3)
        {
          Singleton<DialogManager>.Instance.TipDialog.Hide();
          ChangeState(STATE.FINISH);
        }
        else
        {
          Singleton<DialogManager>.Instance.TipDialog.ShowTutorial(m_TipCount);
          Singleton<DialogManager>.Instance.TipDialog.SetCallback(() => 
          {
            ChangeState(STATE.DESCRIPTION_INIT);
          });
          ChangeState(STATE.DESCRIPTION_LOOP);
        }
      }
      break;

    case STATE.DESCRIPTION_LOOP:
      {
      }
      break;
    }

    // Runs after the state step, so positions set in an _INIT apply this same frame. Each time the
    // ratio reaches 1 it restarts at 0 and flips direction, so one start→end→start cycle takes
    // about 2 s. It stays on until ShowTutorial resets it.
    if (m_IsArrowAnimation)
    {
      m_ArrowAnimationRatio += Time.unscaledDeltaTime;
      if (m_ArrowAnimationRatio >= 1f)
      {
        m_ArrowAnimationRatio = 0f;
        m_ArrowAnimationDir *= -1f;
      }

      if (m_ArrowAnimationDir > 0f)
      {
        m_Arrow.gameObject.transform.localPosition = Util.Lerp.Linear(m_ArrowAnimationRatio, m_StartAnimationPosition, m_EndAnimationPosition);
      }
      else
      {
        m_Arrow.gameObject.transform.localPosition = Util.Lerp.Linear(1f - m_ArrowAnimationRatio, m_StartAnimationPosition, m_EndAnimationPosition);
      }
    }
  }

  /// <summary>
  /// The only place m_State is written; dialog callbacks also go through here.
  /// </summary>
  private void ChangeState(STATE state)
  {
    m_State = state;
  }

  private void ResetArrowAnimation()
  {
    m_ArrowAnimationRatio = 0f;
    m_ArrowAnimationDir = 1f;
    m_IsArrowAnimation = false;
  }

  private void ResetFingerAnimation()
  {
    m_FingerAnimationRatio = 0f;
  }

  /// <summary>
  /// Hides the tip dialog and all tutorial overlays and jumps straight to FINISH.
  /// </summary>
  public void SkipTutorial()
  {
    Singleton<DialogManager>.Instance.TipDialog.Hide();
    m_DescriptionParent.SetActive(false);
    m_FingerObject.SetActive(false);
    m_HeartMinus.gameObject.SetActive(false);

    ChangeState(STATE.FINISH);
  }

  public bool IsFinishTutorial()
  {
    return (m_State == STATE.FINISH);
  }

  /// <summary>
  /// Entry point for moving the machine from outside. It is ignored outside tutorial mode, and
  /// MISS_INIT is ignored unless a hit has reached AFTER_HIT_LOOP. Both animations restart from
  /// ratio 0, and the arrow stays off until an _INIT turns it back on.
  /// </summary>
  public void ShowTutorial(STATE state)
  {
    if (!Singleton<GameSystem>.Instance.IsTutorial)
    {
      return;
    }

    if (state == STATE.MISS_INIT && m_State != STATE.AFTER_HIT_LOOP)
    {
      return; 
    }

    ChangeState(state);
    ResetArrowAnimation();
    ResetFingerAnimation();
  }

  /// <summary>
  /// Example: in SET_LADDER_LOOP, (5,3) returns true and (5,2) false; in any state other than the
  /// three placement loops, every tile returns false.
  /// </summary>
  public bool IsPossibleSetGimic(IntVector2 pt)
  {
    if (m_State == STATE.SET_LADDER_LOOP)
    {
      if (LADDER_POINT.x == pt.x)
      {
        if (LADDER_POINT.y == pt.y)
        {
          return true;
        }
      }
    }

    if (m_State == STATE.SET_DOG_LOOP)
    {
      if (DOG_POINT.x == pt.x)
      {
        if (DOG_POINT.y == pt.y)
        {
          return true;
        }
      }
    }

    if (m_State == STATE.ALL_BOMB_LOOP)
    {
      return true;
    }

    return false;
  }

  /// <summary>
  /// Moves the box to a world position, sets text and arrow glyph, and picks the font from the
  /// user's language setting: "jp" uses GetFont, anything else uses GetEnglishFont.
  /// </summary>
  private void SetDescription(string str, string arrow, Vector3 pos)
  {
    m_DescriptionParent.transform.position = pos;
    m_DescriptionText.text = str;
    
    if (Singleton<GameSystem>.Instance.GetUserData().LanguageSetting == "jp")
    {
      m_DescriptionText.font = Singleton<ResourceManager>.Instance.GetFont();
    }
    else
    {
      m_DescriptionText.font = Singleton<ResourceManager>.Instance.GetEnglishFont();
    }
    
    m_Arrow.text = arrow;
  }

  /// <summary>
  /// Only acts while a tip is waiting in DESCRIPTION_LOOP; it re-enters DESCRIPTION_INIT to show
  /// the next tip or finish.
  /// </summary>
  public void OnClickDescriptionOkButton()
  {
    if (m_State != STATE.DESCRIPTION_LOOP)
    {
      return;
    }

    ChangeState(STATE.DESCRIPTION_INIT);
  }
}
