// Stand-in for the ADFURIKUN movie reward SDK (AdfurikunMovieRewardUtility), only the members the game calls.
// There is no ad network here: playMovieReward "plays" at once and reports prepared, started, finished and closed
// to the source object's MovieRewardCallback(ArrayList { (int)status, appId, adNetworkKey }), as the SDK does with SendMessage.
using System.Collections;
using UnityEngine;

public class AdfurikunMovieRewardUtility
{
	/// <summary>
	/// Movie status. The SDK versions the game was written against name the same six states differently;
	/// every name set is kept here on one set of values.
	/// </summary>
	public enum ADF_MovieStatus
	{
		NOT_PREPARED = 0,
		PREPARED = 1,
		START = 2,
		FINISHED = 3,
		FAILED = 4,
		CLOSE = 5,

		ADF_MovieStatusPrepareFailure = NOT_PREPARED,
		ADF_MovieStatusPrepareSuccess = PREPARED,
		ADF_MovieStatusStart = START,
		ADF_MovieStatusFinish = FINISHED,
		ADF_MovieStatusFailure = FAILED,
		ADF_MovieStatusClose = CLOSE,

		ADF_PREPARE_NG = NOT_PREPARED,
		ADF_PREPARE_OK = PREPARED,
		ADF_PLAYING_START = START,
		ADF_PLAYING_FINISH = FINISHED,
		ADF_PLAYING_FAILURE = FAILED,
		ADF_SHOW_CLOSED = CLOSE,

		PLAYING = START,
		ALL_PLAY_DONE = FINISHED,
		DID_FAIL = FAILED,
		ALL_CLOSE = CLOSE,
	}

	/// <summary>Indexes into the callback's ArrayList.</summary>
	public enum ADF_MovieResultInfo
	{
		ADF_RESULT_STATUS = 0,
		ADF_RESULT_APPID,
		ADF_RESULT_ADNETWORKKEY,
	}

	private const string APP_ID = "standin_app_id";
	private const string AD_NETWORK_KEY = "standin";

	private static readonly string[] STATUS_NAMES = { "not prepared", "prepared", "started", "finished", "failed", "closed" };

	private static AdfurikunMovieRewardUtility s_Instance;

	public static AdfurikunMovieRewardUtility instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new AdfurikunMovieRewardUtility();
			}
			return s_Instance;
		}
	}

	private GameObject m_SrcObject;

	public void Init()
	{
		UnityEngine.Debug.Log("[Adfurikun] Init");
	}

	public void setMovieRewardSrcObject(GameObject obj)
	{
		m_SrcObject = obj;
	}

	public void playMovieReward()
	{
		UnityEngine.Debug.Log("[Adfurikun] playMovieReward");
		if (m_SrcObject == null)
		{
			UnityEngine.Debug.LogWarning("[Adfurikun] no source object set");
			return;
		}

		GameObject target = m_SrcObject;
		Send(target, ADF_MovieStatus.PREPARED);
		Send(target, ADF_MovieStatus.START);
		Send(target, ADF_MovieStatus.FINISHED);
		Send(target, ADF_MovieStatus.CLOSE);
	}

	private static void Send(GameObject target, ADF_MovieStatus status)
	{
		UnityEngine.Debug.Log("[Adfurikun] movie " + STATUS_NAMES[(int)status]);
		ArrayList arr = new ArrayList();
		arr.Add((int)status);
		arr.Add(APP_ID);
		arr.Add(AD_NETWORK_KEY);
		target.SendMessage("MovieRewardCallback", arr);
	}
}
