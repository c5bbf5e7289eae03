using System;

/// <summary>
/// 時間関係の便利関数.
/// </summary>
public static class TimeUtil
{
	#region Public Methods

	/// <summary>
	/// 現在のUNIX時間(秒).
	/// </summary>
	/// <returns>UNIX時間</returns>
	public static long GetNowUnixTimeStamp()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	/// <summary>
	/// 現在から指定UNIX時間までの残り時間(過ぎていればゼロ).
	/// </summary>
	/// <param name="targetUnixTime">目標のUNIX時間(秒)</param>
	/// <returns>残り時間</returns>
	public static TimeSpan GetRemainTimeFromNowTime(long targetUnixTime)
	{
		long remain = targetUnixTime - GetNowUnixTimeStamp();
		if (remain < 0)
		{
			remain = 0;
		}
		return TimeSpan.FromSeconds(remain);
	}

	#endregion
}
