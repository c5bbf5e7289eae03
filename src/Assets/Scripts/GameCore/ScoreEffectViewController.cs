/*
 * Pools score popups. Each Start call hands the request to the first idle ScoreEffectObject.
 * IsFinished is true only when every pooled object is idle or the pool is empty.
 */
using UnityEngine;
public class ScoreEffectViewController : MonoBehaviour
{
	[SerializeField]
	private ScoreEffectObject[] m_ScoreEffectObject;
	public void Init()
	{
		for (int i = 0; i < this.m_ScoreEffectObject.Length; i++)
		{
			this.m_ScoreEffectObject[i].Init();
		}
	}
	public void StartAnimation(int score, Vector3 position)
	{
		for (int i = 0; i < this.m_ScoreEffectObject.Length; i++)
		{
			// If every object is still animating, the request is dropped and nothing is shown.
			if (this.m_ScoreEffectObject[i].IsFinished())
			{
				// Adds 20 units upward before the object's own 20-unit rise.
				this.m_ScoreEffectObject[i].StartAnimation(score, position + new Vector3(0f, 20f, 0f));
				break;
			}
		}
	}
	public void StartAnimationForDestination(int score, Vector3 position)
	{
		for (int i = 0; i < this.m_ScoreEffectObject.Length; i++)
		{
			if (this.m_ScoreEffectObject[i].IsFinished())
			{
				this.m_ScoreEffectObject[i].StartAnimationForDestination(score, position);
				break;
			}
		}
	}
	public bool IsFinished()
	{
		for (int i = 0; i < this.m_ScoreEffectObject.Length; i++)
		{
			if (!this.m_ScoreEffectObject[i].IsFinished())
			{
				return false;
			}
		}
		return true;
	}
}
