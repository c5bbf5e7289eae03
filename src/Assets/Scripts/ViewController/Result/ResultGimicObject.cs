/*
 * Writes the given count as plain digits into its text label on Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultGimicObject : MonoBehaviour {

	[SerializeField]
	private Image m_NpcImage;

	[SerializeField]
	private Text m_CountText;

	public void Init(int npcId,int deadCount){
		m_CountText.text = deadCount.ToString ();
	}

}
