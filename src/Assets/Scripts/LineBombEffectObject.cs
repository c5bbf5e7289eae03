/*
 * Plays a line-bomb effect along one row or column of map pieces by driving an array of
 * BombEffectObject instances, then deactivates itself. A Start method stores the line, activates
 * the object, resets every effect and sets an INIT state. The next Update then starts one effect
 * at each map piece on that line and moves to a loop state, which polls each frame until no effect
 * is still animating.
 */
using UnityEngine;

public class LineBombEffectObject : MonoBehaviour
{
    // 状態定義.
    public enum STATE
    {
        NONE,
        ROW_INIT,
        ROW_LOOP,
        COL_INIT,
        COL_LOOP,
    }

    /// <summary>
    /// The array must have at least as many entries as the larger of MAP_MAX_WIDTH_CAPACITY and
    /// MAP_MAX_HEIGHT_CAPACITY, because the INIT states index it by column or by row.
    /// </summary>
    [SerializeField]
    private BombEffectObject[] m_EffectObjects;

    private STATE m_State;

    /// <summary>
    /// A row uses only m_LineY and a column uses only m_LineX, but both values are stored.
    /// </summary>
    private int m_LineX;
    private int m_LineY;

    public void Init()
    {
        // The object stays inactive so that Update does not run until an animation is started.
        gameObject.SetActive(false);
    }

    public void StartRowAnimation(int x, int y)
    {
        m_LineX = x;
        m_LineY = y;

        gameObject.SetActive(true);

        // Every effect is reset before the state changes, so the loop state does not see an effect
        // still animating from an earlier run.
        for (int i = 0; i < m_EffectObjects.Length; i++)
        {
            m_EffectObjects[i].Init();
        }

        ChangeState(STATE.ROW_INIT);
    }

    public void StartColumnAnimation(int x, int y)
    {
        m_LineX = x;
        m_LineY = y;

        gameObject.SetActive(true);

        for (int i = 0; i < m_EffectObjects.Length; i++)
        {
            m_EffectObjects[i].Init();
        }

        ChangeState(STATE.COL_INIT);
    }

    private void Update()
    {
        switch (m_State)
        {
            case STATE.ROW_INIT:
                // For a row at y = 3, effect i starts at the position of map piece (i, 3) for each
                // column i.
                for (int i = 0; i < MapViewController.MAP_MAX_WIDTH_CAPACITY; i++)
                {
                    m_EffectObjects[i].StartAnimation(Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPieceObject(i, m_LineY).transform.position);
                }

                ChangeState(STATE.ROW_LOOP);
                break;

            // Update returns early while any effect is animating, so this check runs again every
            // frame.
            case STATE.ROW_LOOP:
                for (int i = 0; i < m_EffectObjects.Length; i++)
                {
                    if (m_EffectObjects[i].IsAnimation() == true)
                    {
                        return;
                    }
                }

                ChangeState(STATE.NONE);
                // Deactivating the object stops Update until the next Start call activates it
                // again.
                gameObject.SetActive(false);
                break;

            case STATE.COL_INIT:
                for (int i = 0; i < MapViewController.MAP_MAX_HEIGHT_CAPACITY; i++)
                {
                    // For a column at x = 2, effect i starts at the position of map piece (2, i)
                    // for each row i.
                    m_EffectObjects[i].StartAnimation(Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPieceObject(m_LineX, i).transform.position);
                }

                ChangeState(STATE.ROW_LOOP);
                break;

            case STATE.COL_LOOP:
                for (int i = 0; i < m_EffectObjects.Length; i++)
                {
                    if (m_EffectObjects[i].IsAnimation() == true)
                    {
                        return;
                    }
                }

                ChangeState(STATE.NONE);
                gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// ステートの変更.
    /// </summary>
    /// <param name="state">ステート</param>
    private void ChangeState(STATE state)
    {
        m_State = state;
    }
}
