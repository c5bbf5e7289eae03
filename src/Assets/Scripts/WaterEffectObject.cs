/*
 * Animates a water sprite that steps across the map grid one piece at a time after a start delay.
 * Init prepares it hidden and idle, StartAnimation shows it and starts the state machine in
 * Update, and callers poll IsFinished. Each step begins at the current position and aims one piece
 * width right, or one piece height down when the current piece has no ground or the piece at y + 1
 * has gimic id 1 or 101. It then lerps there and repeats, stopping and hiding itself once its
 * column reaches the last visible one.
 */
using UnityEngine;
using UnityEngine.UI;
using GimicPieceSprite = Constant.MapGimicSpriteId;
using MapGimic = Constant.MapGimic;
using Util;

public class WaterEffectObject : MonoBehaviour
{
    public enum STATE
    {
        NONE,

        DELAY_INIT,
        DELAY_LOOP,

        MOVE_INIT,
        MOVE_LOOP,

        FALL_INIT,
        FALL_LOOP,
    }

    [SerializeField]
    private Image m_Image;

    private Transform m_ParentTransform;
    private Transform m_CacheTransform;

    private STATE m_State;

    private float m_LerpRatio;
    private Vector3 m_StartPosition;
    private Vector3 m_EndPosition;

    private float m_DelayTime;

    private MapViewController m_MapViewController;

    private readonly float WATER_SPEED = 10.0f;

    public void Init(int index, Transform parentTransform)
    {
        // Cached so GetPoint and the step checks can convert positions to map points.
        m_MapViewController = Singleton<ViewControllerManager>.Instance.MapViewController;
        m_ParentTransform = parentTransform;

        if(index == 0)
        {
            m_Image.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite(7, 3);
        }
        else
        {
            m_Image.sprite = Singleton<ResourceManager>.Instance.GetMapGimicSprite(7, 4);
        }

        m_Image.SetNativeSize();
        // Only the image is offset inside this object, so the movement code works on the object's
        // own transform.
        m_Image.transform.localPosition = new Vector3(0.0f, -50.0f, 0.0f);

        m_LerpRatio = 0.0f;

        m_CacheTransform = transform;
        // Steps accumulate from zero relative to the parent, so the map position is always the
        // parent's local position plus this offset.
        m_CacheTransform.localPosition = Vector3.zero;

        // Stays hidden until StartAnimation activates it.
        gameObject.SetActive(false);
        ChangeState(STATE.NONE);
    }

    public IntVector2 GetPoint()
    {
        return m_MapViewController.GetMapPoint(m_ParentTransform.localPosition + m_CacheTransform.localPosition);
    }

    public void StartAnimation(float delay)
    {
        gameObject.SetActive(true);
        m_DelayTime = delay;
        ChangeState(STATE.DELAY_INIT);
    }

    public bool IsFinished()
    {
        return m_State == STATE.NONE;
    }

    private void Update()
    {
        switch (m_State)
        {
            case STATE.DELAY_INIT:
                {
                    m_LerpRatio = 0.0f;
                    ChangeState(STATE.DELAY_LOOP);
                    break;
                }
            case STATE.DELAY_LOOP:
                {
                    // The ratio is reused here as elapsed seconds; a delay of zero or less moves
                    // on after one frame.
                    m_LerpRatio += Time.deltaTime;
                    if(m_LerpRatio >= m_DelayTime)
                    {
                        ChangeState(STATE.MOVE_INIT);
                    }
                    break;
                }
            case STATE.MOVE_INIT:
                {
                    m_LerpRatio = 0.0f;
                    // Starting from the current position chains each step onto the end of the
                    // previous one.
                    m_StartPosition = m_CacheTransform.localPosition;
                    m_EndPosition = m_StartPosition + new Vector3(MapViewController.MAP_PIECE_WIDTH, 0.0f, 0.0f);

                    // The state is set before the checks, so every break below still runs the move
                    // with whichever end position was chosen; only the column check replaces it
                    // with NONE.
                    ChangeState(STATE.MOVE_LOOP);

                    MapViewController mapViewController = Singleton<ViewControllerManager>.Instance.MapViewController;
                    IntVector2 point = Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPoint(m_ParentTransform.localPosition + m_StartPosition);
                    // With a capacity of 10, any column of 9 or more ends the animation.
                    if (point.x >= MapViewController.SCREEN_SHOW_WIDTH_CAPACITY - 1)
                    {
                        ChangeState(STATE.NONE);
                        gameObject.SetActive(false);
                        break;
                    }

                    MapPieceStateData mapPieceStateData = Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPieceObject(point).GetStateData();
                    
                    if(!mapPieceStateData.IsExistGround)
                    {
                        m_EndPosition = m_StartPosition + new Vector3(0.0f, -MapViewController.MAP_PIECE_HEIGHT, 0.0f);
                        break;
                    }

                    // The bounds check guards the y + 1 lookup on the last row; if it fails, the
                    // sideways step stands.
                    if(!mapViewController.IsOutOfRangeArray(point.x, point.y + 1))
                    {
                        mapPieceStateData = mapViewController.GetMapPieceObject(point.x, point.y + 1).GetStateData();

                        if (mapPieceStateData.GimicId == 1 || mapPieceStateData.GimicId == 101)
                        {
                            m_EndPosition = m_StartPosition + new Vector3(0.0f, -MapViewController.MAP_PIECE_HEIGHT, 0.0f);
                            break;
                        }
                    }

                    break;
                }
            case STATE.MOVE_LOOP:
                {
                    // At a speed of 10, one step takes about a tenth of a second.
                    m_LerpRatio += Time.smoothDeltaTime * WATER_SPEED;
                    if(m_LerpRatio >= 1.0f)
                    {
                        // Clamping lands the sprite exactly on the end point, which the next
                        // MOVE_INIT takes as its start.
                        m_LerpRatio = 1.0f;
                        ChangeState(STATE.MOVE_INIT);
                    }

                    m_CacheTransform.localPosition = Lerp.Linear(m_LerpRatio, m_StartPosition, m_EndPosition);
                    break;
                }
        }
    }

    private void ChangeState(STATE state)
    {
        m_State = state;
    }
}
