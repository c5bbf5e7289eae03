using System;
using UnityEngine;

/// <summary>
/// WebViewを管理するクラス.
/// </summary>
public class WebViewManager : Singleton<WebViewManager>
{
	#region Fields

	/// <summary>
	/// 利用規約のURL({0}は言語: jp/en).
	/// </summary>
	private const string TERMS_OF_USE_URL_FORMAT = "http://www.fenbera.com/{0}/trapdagang/terms/";

	/// <summary>
	/// プライバシーポリシーのURL({0}は言語: jp/en).
	/// </summary>
	private const string PRIVACY_URL_FORMAT = "http://www.fenbera.com/{0}/trapdagang/privacy/";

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
		Show(string.Format(TERMS_OF_USE_URL_FORMAT, GetSiteLanguage()), null);
	}

	/// <summary>
	/// プライバシーポリシーを表示.
	/// </summary>
	public void ShowPrivacy()
	{
		Show(string.Format(PRIVACY_URL_FORMAT, GetSiteLanguage()), null);
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// サイトの言語(日本語ならjp、それ以外はen).
	/// </summary>
	private string GetSiteLanguage()
	{
		return (Application.systemLanguage == SystemLanguage.Japanese) ? "jp" : "en";
	}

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
