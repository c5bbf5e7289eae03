/*
 * Converts touch screen positions into the canvas's local space, and from there into world space,
 * using the canvas's own camera.
 */
using UnityEngine;
using UnityEngine.UI;


public class CanvasManager : Singleton<CanvasManager>
{
    [SerializeField]
    private Canvas m_Canvas;

    public Vector2 GetReferenceResolution()
    {
        return m_Canvas.GetComponent<CanvasScaler>().referenceResolution;
    }

    // タッチ座標をキャンバス上の座標へ変換する
    public Vector2 GetConvertTouchPosition(Vector3 touchPosition)
    {
        Vector2 convTouchPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_Canvas.transform as RectTransform, touchPosition, m_Canvas.worldCamera, out convTouchPos);
        return convTouchPos;
    }

    // タッチ座標からワールド座標へ変換する
    public Vector3 GetTouchPosition(Vector3 touchPosition)
    {
        Vector2 localPtPos = GetConvertTouchPosition(touchPosition);
        // The local point from GetConvertTouchPosition is mapped back through the canvas
        // transform, so the result is a world position on the canvas plane.
        return m_Canvas.transform.TransformPoint(localPtPos); 
    }
}
