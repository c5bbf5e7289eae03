/*
 * Gives game code one entry point for the board-wide effects by forwarding each Start call to its
 * serialized effect object.
 */
using UnityEngine;
public class GameEffectViewController : MonoBehaviour
{
	[SerializeField]
	private AllBombEffectObject m_AllBombEffect;
	[SerializeField]
	private NpcResetEffectObject m_ResetEffect;
	[SerializeField]
	private FreezeEffectObject m_FreezeEffect;
	[SerializeField]
	private LineBombEffectObject m_LineBombEffect;
	/// <summary>
	/// Call once before any Start method; each effect's Init hides its object until it is started.
	/// </summary>
	public void Init()
	{
		this.m_AllBombEffect.Init();
		this.m_ResetEffect.Init();
		this.m_FreezeEffect.Init();
		this.m_LineBombEffect.Init();
	}
	public void StartBombEffect()
	{
		this.m_AllBombEffect.StartBomb();
	}
	/// <summary>
	/// The wind effect plays the reset effect object's animation.
	/// </summary>
	public void StartWindEffect()
	{
		this.m_ResetEffect.StartAnimation();
	}
	public void StartFreezeEffect()
	{
		this.m_FreezeEffect.StartAnimation();
	}
	public void StartRowBombEffect(int x, int y)
	{
		this.m_LineBombEffect.StartRowAnimation(x, y);
	}
	public void StartColumnBombEffect(int x, int y)
	{
		this.m_LineBombEffect.StartColumnAnimation(x, y);
	}
}
