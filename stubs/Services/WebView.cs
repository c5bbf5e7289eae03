// Stand-in for the in-app web view plugin (a browser page shown over the game).
// It prints the url it opens. It closes at once (CloseAtOnce, the default) or stays open until Close() is called;
// closing calls the onClosed callback given to Open.
using System;

public static class WebView
{
	/// <summary>true: a page closes as soon as it is opened; false: it stays open until Close().</summary>
	public static bool CloseAtOnce = true;

	private static Action s_OnClosed;

	public static bool IsOpen { get; private set; }
	public static string Url { get; private set; }

	public static void Open(string url, Action onClosed)
	{
		if (IsOpen)
		{
			Close();
		}
		Url = url;
		IsOpen = true;
		s_OnClosed = onClosed;
		UnityEngine.Debug.Log("[WebView] open " + url);
		if (CloseAtOnce)
		{
			Close();
		}
	}

	public static void Close()
	{
		if (!IsOpen)
		{
			return;
		}
		IsOpen = false;
		UnityEngine.Debug.Log("[WebView] close " + Url);
		Action onClosed = s_OnClosed;
		s_OnClosed = null;
		if (onClosed != null)
		{
			onClosed();
		}
	}
}
