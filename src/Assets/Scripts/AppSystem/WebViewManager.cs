using System;
using UnityEngine;

/// <summary>
/// WebViewを管理するクラス.
/// </summary>
public class WebViewManager : Singleton<WebViewManager>
{
	#region Fields

	/// <summary>
	/// 利用規約のページ(公式サイトからの相対パス).
	/// </summary>
	private const string TERMS_OF_USE_PAGE = "terms/";

	/// <summary>
	/// プライバシーポリシーのページ(公式サイトからの相対パス).
	/// </summary>
	private const string PRIVACY_PAGE = "privacy/";

	private bool m_IsInit;

	#endregion

	#region Public Methods

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init()
	{
		m_IsInit = true;
	}

	/// <summary>
	/// おすすめアプリのページを表示.
	/// </summary>
	/// <param name="url">URL</param>
	/// <param name="onClose">閉じた時のコールバック</param>
	public void ShowObok(string url, Action onClose)
	{
		Show(url, onClose);
	}

	/// <summary>
	/// 利用規約を表示.
	/// </summary>
	public void ShowTermsOfUse()
	{
		Show(Singleton<GameSystem>.Instance.GetPublicUrl() + TERMS_OF_USE_PAGE, null);
	}

	/// <summary>
	/// プライバシーポリシーを表示.
	/// </summary>
	public void ShowPrivacy()
	{
		Show(Singleton<GameSystem>.Instance.GetPublicUrl() + PRIVACY_PAGE, null);
	}

	#endregion

	#region Private Methods

	private void Show(string url, Action onClose)
	{
		if (!m_IsInit)
		{
			Init();
		}
		WebView.Open(url, onClose);
	}

	#endregion
}
