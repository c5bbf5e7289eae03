// Stand-in for the Google Analytics plugin for Unity (GoogleAnalyticsV4), only what the game's
// GoogleAnalyticsManager uses. It sends nothing: sessions and events are printed.
public class GoogleAnalyticsV4
{
	private static GoogleAnalyticsV4 s_Instance;

	public static GoogleAnalyticsV4 getInstance()
	{
		if (s_Instance == null)
		{
			s_Instance = new GoogleAnalyticsV4();
		}
		return s_Instance;
	}

	public void StartSession()
	{
		UnityEngine.Debug.Log("[GoogleAnalytics] StartSession");
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		UnityEngine.Debug.Log(string.Format("[GoogleAnalytics] LogEvent {0} {1} {2} {3}", eventCategory, eventAction, eventLabel, value));
	}
}
