// Stand-in for the Tapjoy SDK (TapjoyUnity): Tapjoy and TJPlacement, only the members the game calls.
// There is no Tapjoy server here: Connect always succeeds, events are printed, and placements never have content.
using System;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public delegate void OnConnectSuccessHandler();
		public delegate void OnConnectFailureHandler();

		public static event OnConnectSuccessHandler OnConnectSuccess;
		public static event OnConnectFailureHandler OnConnectFailure;

		private static bool s_IsConnected;

		public static bool IsConnected
		{
			get { return s_IsConnected; }
		}

		public static void SetDebugEnabled(bool enable)
		{
			UnityEngine.Debug.Log("[Tapjoy] SetDebugEnabled " + enable);
		}

		/// <summary>
		/// OnConnectSuccess is raised inside this call, before Connect returns, so a handler added
		/// after the call never hears of it. The real SDK answers later and can raise
		/// OnConnectFailure, which this stub never raises.
		/// </summary>
		public static void Connect(string sdkKey)
		{
			UnityEngine.Debug.Log("[Tapjoy] Connect " + sdkKey);
			s_IsConnected = true;
			if (OnConnectSuccess != null)
			{
				OnConnectSuccess();
			}
		}

		public static void SetGcmSender(string senderId)
		{
			UnityEngine.Debug.Log("[Tapjoy] SetGcmSender " + senderId);
		}

		public static void SetUserLevel(int userLevel)
		{
			UnityEngine.Debug.Log("[Tapjoy] SetUserLevel " + userLevel);
		}

		public static void TrackEvent(string category, string name, long value)
		{
			UnityEngine.Debug.Log(string.Format("[Tapjoy] TrackEvent {0} {1} value={2}", category, name, value));
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value)
		{
			UnityEngine.Debug.Log(string.Format("[Tapjoy] TrackEvent {0} {1} p1={2} p2={3} value={4}", category, name, parameter1, parameter2, value));
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2,
			string value1name, long value1, string value2name, long value2, string value3name, long value3)
		{
			UnityEngine.Debug.Log(string.Format("[Tapjoy] TrackEvent {0} {1} p1={2} p2={3} {4}={5} {6}={7} {8}={9}",
				category, name, parameter1, parameter2, value1name, value1, value2name, value2, value3name, value3));
		}
	}

	public class TJPlacement
	{
		public delegate void OnRequestSuccessHandler(TJPlacement placement);
		public delegate void OnRequestFailureHandler(TJPlacement placement, string error);
		public delegate void OnContentReadyHandler(TJPlacement placement);
		public delegate void OnContentShowHandler(TJPlacement placement);
		public delegate void OnContentDismissHandler(TJPlacement placement);

		public static event OnRequestSuccessHandler OnRequestSuccess;
		public static event OnRequestFailureHandler OnRequestFailure;
		public static event OnContentReadyHandler OnContentReady;
		public static event OnContentShowHandler OnContentShow;
		public static event OnContentDismissHandler OnContentDismiss;

		private readonly string m_Name;

		private TJPlacement(string name)
		{
			m_Name = name;
		}

		public static TJPlacement CreatePlacement(string placementName)
		{
			UnityEngine.Debug.Log("[Tapjoy] CreatePlacement " + placementName);
			return new TJPlacement(placementName);
		}

		public string GetName()
		{
			return m_Name;
		}

		/// <summary>No ad server: the request succeeds and brings no content.</summary>
		public void RequestContent()
		{
			// OnRequestSuccess is raised inside this call. OnContentReady, OnContentShow and
			// OnContentDismiss are never raised anywhere here, unlike the SDK.
			UnityEngine.Debug.Log("[Tapjoy] RequestContent " + m_Name + " (no content)");
			if (OnRequestSuccess != null)
			{
				OnRequestSuccess(this);
			}
		}

		public bool IsContentAvailable()
		{
			return false;
		}

		public void ShowContent()
		{
			UnityEngine.Debug.Log("[Tapjoy] ShowContent " + m_Name + ": no content to show");
		}
	}
}
