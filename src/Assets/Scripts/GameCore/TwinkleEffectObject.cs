/*
 * Spins each listed object 30 degrees about Y every frame, so speed follows frame rate.
 */
using UnityEngine;
public class TwinkleEffectObject : MonoBehaviour
{
	[SerializeField]
	private GameObject[] m_EffectObjects;
	private void Update()
	{
		for (int i = 0; i < this.m_EffectObjects.Length; i++)
		{
			this.m_EffectObjects[i].transform.Rotate(0f, 30f, 0f);
		}
	}
}
