using UnityEngine;

/// <summary>
/// クレジットダイアログのビューコントローラ.
/// </summary>
public class CreditDialogViewController : MonoBehaviour
{
	#pragma warning disable 0649

	[SerializeField]
	DialogComponent m_Dialog;		// ダイアログコンポーネント

	[SerializeField]
	GameObject m_BackButton;		// 戻るボタン

	#pragma warning restore 0649

	/// <summary>
	/// ダイアログ表示
	/// </summary>
	public void Show()
	{
		// 戻るキーのコールバックを登録
		Singleton<GameSystem>.Instance.PushBackKeyCallback(delegate { OnClickCloseButton(); });
			//ダイアログ表示
		m_Dialog.Show();																		
	}

	/// <summary>
	/// ダイアログを隠す
	/// </summary>
	public void Hide()
	{
		m_Dialog.Hide();
	}

	/// <summary>
	/// Closeボタンを押した時によばれるやつ
	/// </summary>
	public void OnClickCloseButton()
	{
		// 戻るキーのコールバックを削除
		Singleton<GameSystem>.Instance.PopBackKeyCallback();

		// SE再生（ダイアログ閉じる）
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_2_CLICK_CLOSE, 0.5f);			

		Hide();
	}
}
