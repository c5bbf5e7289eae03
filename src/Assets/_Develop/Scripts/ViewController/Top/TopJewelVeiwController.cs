/*
 * Shows the jewel count through a CountingComponent and plays a short pulse on a separate effect
 * image. StartEffect restarts the pulse, and Update grows and fades the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopJewelVeiwController : MonoBehaviour
{
    [SerializeField]
    private Image m_JewelImage = null;

    [SerializeField]
    private Image m_JewelEffectImage = null;

    [SerializeField]
    private CountingComponent m_JewelCounting = null;

    private float m_Ratio;
    private bool m_IsEffect;

    public void Init()
    {
        // The count is set directly here, while UpdateJewel passes the new total through SetNum.
        this.m_JewelCounting.SetNumNotCounting(Singleton<GameSystem>.Instance.GetJewel());
    }

    public void SetJewel(int jewel)
    {
        this.m_JewelCounting.SetNumNotCounting(jewel);
    }

    public void UpdateAddJewel(int add)
    {
        this.m_JewelCounting.SetNumAdd(add);
    }

    public void UpdateJewel()
    {
        this.m_JewelCounting.SetNum(Singleton<GameSystem>.Instance.GetJewel());
    }

    /// <summary>
    /// A world position, used as the flight target by the free jewel box.
    /// </summary>
    public Vector3 GetJewelPosition()
    {
        return this.m_JewelImage.transform.position;
    }

    public void StartEffect()
    {
        this.m_Ratio = 0;
        this.m_IsEffect = true;
        this.m_JewelEffectImage.transform.localScale = Vector3.one;
        var color = this.m_JewelEffectImage.color;
        color.a = 1;
        this.m_JewelEffectImage.color = color;
    }

    private void Update()
    {
        if (!this.m_IsEffect)
        {
            return;
        }
        
        // The ratio rises by 2 per second, so the pulse lasts 0.5 s, grows the image from 1x to
        // 1.5x and fades its alpha from 1 to 0; after the clamp, each frame reapplies the final
        // values.
        this.m_Ratio += Time.deltaTime * 2;

        if (this.m_Ratio >= 1)
        {
            this.m_Ratio = 1;
        }

        this.m_JewelEffectImage.transform.localScale = Util.Lerp.EaseOutQuad(this.m_Ratio, Vector3.one, Vector3.one * 1.5f);
        var color = this.m_JewelEffectImage.color;
        color.a = Util.Lerp.EaseOutQuad(this.m_Ratio, 1.0f, 0);
        this.m_JewelEffectImage.color = color;
    }
}
