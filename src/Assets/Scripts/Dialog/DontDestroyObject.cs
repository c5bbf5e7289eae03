/*
 * Keeps the attached game object alive across scene loads.
 */
using UnityEngine;

//ゲームオブジェクトを破棄しないように
public class DontDestroyObject : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
