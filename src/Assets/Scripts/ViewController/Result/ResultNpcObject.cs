/*
 * Shows the given count in its label with an X prefix, so 5 becomes X5.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultNpcObject : MonoBehaviour {

	[SerializeField]
	private Image m_NpcImage;

	[SerializeField]
	private Text m_DeadCountText;

	public void Init(int npcId,int deadCount){
		m_DeadCountText.text = string.Format ("X{0}",deadCount);
	}

}
