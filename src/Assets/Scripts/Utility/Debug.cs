/// <summary>
/// プロジェクトのログ出力. UnityEngine.Debugに渡す.
/// </summary>
public static class Debug
{
	#region Fields

	/// <summary>
	/// Makes SetUp log only once per process.
	/// </summary>
	private static bool m_IsSetUp;

	#endregion

	#region Public Methods

	/// <summary>
	/// ログ出力の準備.
	/// </summary>
	public static void SetUp()
	{
		if (m_IsSetUp)
		{
			return;
		}
		m_IsSetUp = true;
		UnityEngine.Debug.Log("Debug SetUp");
	}

	/// <summary>
	/// Global-namespace code that calls Debug.Log ends up here even with using UnityEngine, because
	/// the global type wins over the imported one.
	/// </summary>
	public static void Log(object message)
	{
		UnityEngine.Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		UnityEngine.Debug.LogWarning(message);
	}

	public static void LogError(object message)
	{
		UnityEngine.Debug.LogError(message);
	}

	#endregion
}
