/*
 * Thin wrapper that forwards init, effect start and the busy check to its single
 * GimicGetEffectObject, whose Init must run before either effect call.
 */
using UnityEngine;
using UnityEngine.UI;

public class GimicGetEffectViewController : MonoBehaviour
{
    [SerializeField]
    private GimicGetEffectObject m_GimicGetEffectObject;

    public void Init()
    {
        m_GimicGetEffectObject.Init();
    }

    public void SetEffectObject(MasterData.ShopData shopData, Vector3 localPosition)
    {
        m_GimicGetEffectObject.SetEffect(shopData, localPosition);
    }

    public void SetEffectHeartItem(Vector3 localPosition)
    {
        m_GimicGetEffectObject.SetHeartItemEffect(localPosition);
    }

    public bool IsAnimation()
    {
        return m_GimicGetEffectObject.IsAnimation();
    }
}
