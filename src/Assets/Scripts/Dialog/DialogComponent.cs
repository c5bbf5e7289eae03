/*
 * Shows and hides a dialog panel with an optional background, and plays a scale-in animation on
 * show. Show sets the panel to 0.8 scale and starts the Update loop, which eases it to full size
 * and then calls the optional callback passed to Show. Show and Hide play the same open/close
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


/// <summary>
/// ダイアログを表示するコンポーネント
/// </summary>
public class DialogComponent : MonoBehaviour
{
    /// <summary>
    /// 背景オブジェクト
    /// </summary>
    [SerializeField]
    private Image m_BackGroundObject;
    /// <summary>
    /// ダイアログオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_DialogObject;
    /// <summary>
    /// キャッシュ用Transform
    /// </summary>
    private Transform m_CacheTransform;

    /// <summary>
    /// m_IsScale is true while the show animation runs; m_LerpRatio is its progress from 0 to 1.
    /// </summary>
    private bool m_IsScale;
    private float m_LerpRatio;

    private Action m_CallbackAction;
    private readonly Vector3 SHOW_SCALE = Vector3.one;
    private readonly Vector3 HIDE_SCALE = Vector3.one * 0.8f;
    private readonly float SCALE_SPEED = 2.0f;


    /// <summary>
    /// Show
    /// </summary>
    /// <param name="callback">表示アニメーション終了コールバック</param>
    public void Show(Action callback = null)
    {
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_3_DIALOG_OPEN_CLOSE, 0.5f);
        // The transform is cached here and in SetPosition, and Update uses it, so Show must run
        // before the animation starts.
        m_CacheTransform = m_DialogObject.transform;
        m_LerpRatio = 0.0f;
        m_IsScale = true;
        m_CacheTransform.localScale = HIDE_SCALE;
        m_DialogObject.SetActive(true);
        gameObject.SetActive(true);
        m_CallbackAction = callback;

        // The background is optional; with none assigned, only the panel is toggled.
        if (m_BackGroundObject == null)
        {
            return;
        }
        m_BackGroundObject.gameObject.SetActive(true);
    }

    /// <summary>
    /// ダイアログ非表示
    /// </summary>
    public void Hide()
    {
        Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_3_DIALOG_OPEN_CLOSE, 0.5f);
        m_DialogObject.SetActive(false);
        gameObject.SetActive(false);

        if (m_BackGroundObject == null)
        {
            return;
        }
        m_BackGroundObject.gameObject.SetActive(false);
    }
    /// <summary>
    /// ポジションを調整する。
    /// </summary>
    /// <param name="localPosition"></param>
    public void SetPosition(Vector3 localPosition)
    {
        if (m_CacheTransform == null)
        {
            m_CacheTransform = m_DialogObject.transform;
        }

        m_CacheTransform.localPosition = localPosition;
    }

    void Update()
    {
        if (m_IsScale)
        {
            // Unscaled time keeps the animation running when the time scale is 0. The ratio rises
            // by 2 per second, so the animation lasts 0.5 seconds.
            float deltaTime = Time.unscaledDeltaTime;
            m_LerpRatio += deltaTime * SCALE_SPEED;

            // The ratio is clamped and the callback fires once, before this frame's final scale is
            // written.
            if (m_LerpRatio >= 1.0f)
            {
                m_LerpRatio = 1.0f;
                m_IsScale = false;

                if (m_CallbackAction != null)
                {
                    m_CallbackAction();
                }
            }
            // Eases the scale from 0.8 to 1.
            m_CacheTransform.localScale = Util.Lerp.EaseOutElastic(m_LerpRatio, HIDE_SCALE, SHOW_SCALE);
        }
    }
}
