/*
 * Holds inspector-assigned references to the debug dialog's top, game and achievement panels, the
 * ad-failure count text and the achievement number fields.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デバックダイアログのVC
/// </summary>
public class DebugDialogViewController : MonoBehaviour
{
	#pragma warning disable 0649

	[SerializeField]
	GameObject m_TopDebug;                 	//トップ
	[SerializeField]
	GameObject m_GameDebug;                 //ゲーム
	[SerializeField]
	GameObject m_AchievementDebug;          //実績
	[SerializeField]
	Text m_AdFailText;                      //広告失敗した回数のテキスト

	[SerializeField]
	InputField[] m_AchievementListDebug;	// 実績番号

	#pragma warning restore 0649

	/// <summary>
	/// Empty constructor, because Unity creates MonoBehaviour instances itself.
	/// </summary>
	public DebugDialogViewController ()
	{
	}
}
