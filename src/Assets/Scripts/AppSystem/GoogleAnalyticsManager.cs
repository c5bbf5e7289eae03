using UnityEngine;

/// <summary>
/// Google Analyticsを管理するクラス.
/// </summary>
public class GoogleAnalyticsManager : Singleton<GoogleAnalyticsManager>
{
	#region Fields

	private GoogleAnalyticsV4 m_Analytics;

	#endregion

	#region Public Methods

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init()
	{
		m_Analytics = GoogleAnalyticsV4.getInstance();
	}

	/// <summary>
	/// セッション開始.
	/// </summary>
	public void StartSession()
	{
		if (m_Analytics == null)
		{
			Init();
		}
		m_Analytics.StartSession();
	}

	#endregion
}
