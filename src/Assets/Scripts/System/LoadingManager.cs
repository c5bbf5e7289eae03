using UnityEngine;

/// <summary>
/// ローディング表示を管理するクラス.
/// </summary>
public class LoadingManager : Singleton<LoadingManager>
{
	#region Fields

	/// <summary>
	/// ローディング表示のオブジェクト.
	/// </summary>
	[SerializeField]
	private GameObject m_LoadingObject = null;

	private bool m_IsShow;

	#endregion

	#region Public Methods

	/// <summary>
	/// ローディングを表示.
	/// </summary>
	public void Show()
	{
		m_IsShow = true;
		m_LoadingObject.SetActive(true);
	}

	/// <summary>
	/// ローディングを非表示.
	/// </summary>
	public void Hide()
	{
		m_IsShow = false;
		m_LoadingObject.SetActive(false);
	}

	/// <summary>
	/// ローディングを表示しているか.
	/// </summary>
	/// <returns>表示しているならtrue</returns>
	public bool IsShow()
	{
		return m_IsShow;
	}

	#endregion
}
