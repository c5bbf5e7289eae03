// Stand-in for the Everyplay video recording SDK (Everyplay), only what the game's EveryplayManager uses.
// It records nothing: it keeps whether a recording is running and prints what it is asked to do.
public static class Everyplay
{
	private static bool s_IsRecording;

	public static bool IsRecording()
	{
		return s_IsRecording;
	}

	public static void StartRecording()
	{
		s_IsRecording = true;
		UnityEngine.Debug.Log("[Everyplay] StartRecording");
	}

	public static void StopRecording()
	{
		s_IsRecording = false;
		UnityEngine.Debug.Log("[Everyplay] StopRecording");
	}

	public static void SetMetadata(string key, object value)
	{
		UnityEngine.Debug.Log(string.Format("[Everyplay] SetMetadata {0}={1}", key, value));
	}

	public static void Show()
	{
		UnityEngine.Debug.Log("[Everyplay] Show (video feed)");
	}

	public static void ShowSharingModal()
	{
		UnityEngine.Debug.Log("[Everyplay] ShowSharingModal (share the last recording)");
	}
}
