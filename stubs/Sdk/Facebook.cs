// Stand-in for the Facebook SDK for Unity (Facebook.Unity), only the members the game calls.
// There is no Facebook here: Init calls back at once, nobody is logged in, ShareLink / FeedShare print what they
// were given and call back with a result; login, Graph API and app requests answer with an error result.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE,
	}

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface IAppRequestResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	internal class StandInResult : IGraphResult, IAppRequestResult, IShareResult
	{
		public string Error { get; private set; }
		public string RawResult { get; private set; }
		public Texture2D Texture { get { return null; } }

		public StandInResult(string error, string rawResult)
		{
			Error = error;
			RawResult = rawResult;
		}
	}

	public static class FB
	{
		private const string NO_FACEBOOK = "Facebook is not available (stand-in)";

		public static bool IsLoggedIn
		{
			// Always false in this stub, unlike the Facebook SDK, where it is true once a user has
			// logged in.
			get { return false; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			UnityEngine.Debug.Log("[Facebook] Init");
			if (onInitComplete != null)
			{
				// Calls back at once and ignores onHideUnity and authResponse; the SDK calls back
				// only after its initialization completes.
				onInitComplete();
			}
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<IResult> callback = null)
		{
			UnityEngine.Debug.Log("[Facebook] LogInWithReadPermissions: " + NO_FACEBOOK);
			if (callback != null)
			{
				callback(new StandInResult(NO_FACEBOOK, string.Empty));
			}
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			UnityEngine.Debug.Log("[Facebook] API " + method + " " + query + ": " + NO_FACEBOOK);
			if (callback != null)
			{
				callback(new StandInResult(NO_FACEBOOK, string.Empty));
			}
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
			IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
			FacebookDelegate<IAppRequestResult> callback = null)
		{
			UnityEngine.Debug.Log("[Facebook] AppRequest \"" + message + "\": " + NO_FACEBOOK);
			if (callback != null)
			{
				callback(new StandInResult(NO_FACEBOOK, string.Empty));
			}
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "",
			Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			string raw = string.Format("{{\"link\":\"{0}\",\"title\":\"{1}\",\"description\":\"{2}\",\"photo\":\"{3}\"}}",
				contentURL, contentTitle, contentDescription, photoURL);
			UnityEngine.Debug.Log("[Facebook] ShareLink " + raw);
			if (callback != null)
			{
				// No share dialog opens here, and the callback gets a null Error, so callers see
				// success.
				callback(new StandInResult(null, raw));
			}
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "",
			string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			string raw = string.Format("{{\"to\":\"{0}\",\"link\":\"{1}\",\"name\":\"{2}\",\"caption\":\"{3}\",\"description\":\"{4}\",\"picture\":\"{5}\",\"source\":\"{6}\"}}",
				toId, link, linkName, linkCaption, linkDescription, picture, mediaSource);
			UnityEngine.Debug.Log("[Facebook] FeedShare " + raw);
			if (callback != null)
			{
				callback(new StandInResult(null, raw));
			}
		}
	}
}
