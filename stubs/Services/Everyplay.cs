// Stand-in for the Everyplay video recording SDK (Everyplay), only what the game's EveryplayManager uses.
// It records nothing: it prints what it is asked to do.
public static class Everyplay
{
	public static void StartRecording()
	{
		UnityEngine.Debug.Log("[Everyplay] StartRecording");
	}

	public static void StopRecording()
	{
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
