using System;
using UnityEngine;

/// <summary>
/// 共有(シェアシート)を管理するクラス.
/// </summary>
public class ShareManager : Singleton<ShareManager>
{
	#region Fields

	/// <summary>
	/// シェアシートを閉じた時のコールバック.
	/// </summary>
	private Action m_CloseCallback;

	#endregion

	#region Public Methods

	/// <summary>
	/// 共有する.
	/// </summary>
	/// <param name="text">本文</param>
	/// <param name="imagePath">画像のパス(無しは空文字)</param>
	/// <param name="url">URL</param>
	/// <param name="subject">件名</param>
	public void Share(string text, string imagePath, string url, string subject = "")
	{
		if (!string.IsNullOrEmpty(subject))
		{
			text = subject + "\n" + text;
		}
		SocialConnector.SocialConnector.Share(text, url, imagePath, OnClose);
	}

	/// <summary>
	/// シェアシートを閉じた時のコールバックを設定.
	/// </summary>
	/// <param name="callback">コールバック</param>
	public void CallSetCloseCallback(Action callback)
	{
		m_CloseCallback = callback;
	}

	#endregion

	#region Private Methods

	private void OnClose()
	{
		Action callback = m_CloseCallback;
		m_CloseCallback = null;
		if (callback != null)
		{
			callback();
		}
	}

	#endregion
}
