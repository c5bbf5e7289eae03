/*
 * Wraps the Facebook SDK for login, profile pictures, app scores, friend lists, invites and link
 * sharing, plus small serializable types that let Unity's JsonUtility read Graph API list
 * responses. Init must run first so the SDK is ready before any other call. Every request after
 * that is asynchronous and reports back through a private callback, which mostly just logs the
 * outcome. Score fetching is the one path that returns data to the caller: GetScoreList stores the
 * caller's delegate in a field, and ScoresCallback parses the response and passes the list to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

namespace FBData
{
	/// <summary>
	/// スコアデータ
	/// </summary>
    [Serializable]
    public class Serialization<T>
    {
		/// <summary>
		/// JsonUtility matches fields by name, so this field receives the array under the JSON key
		/// "data". The wrapper is needed because JsonUtility cannot parse a top-level array.
		/// </summary>
		[SerializeField]
		List<T> data;

		public Serialization(List<T> data)
		{
			this.data = data;
		}

		public List<T> ToList()
		{
			return data;
		}
    }

	/// <summary>
	/// ユーザーデータ
	/// </summary>
    [Serializable]
    public class User
    {
        public string id;
        public string name;
    }

    /// <summary>
    /// スコアデータ
    /// </summary>
	[Serializable]
    public class Score
    {
        public int score;
        public User user;
    }
}

/// <summary>
/// フェイスブック管理クラス
/// </summary>
public class FacebookManager : Singleton<FacebookManager>
{
	// スコアを取得した時のコールバック 
	System.Action<List<FBData.Score>> m_CallbackGetScore;			

	/// <summary>
	/// 初期化クラス
	/// </summary>
	public void Init()
	{
		// Registers CallbackInit to run when setup finishes and OnHideUnity to run when the game
		// is hidden or shown. The other FB calls in this class depend on this setup having
		// completed.
		FB.Init(CallbackInit, OnHideUnity);
	}

	/// <summary>
	/// 隠されている時の処理
	/// </summary>
	/// <param name="isGameShown">Is game shown.</param>
	void OnHideUnity(bool isGameShown)
    {
    }

	/// <summary>
	/// 初期化コールバッ
	/// </summary>
	void CallbackInit()
	{
		if(FB.IsLoggedIn)									// ユーザーがログイン
		{
			Debug.Log("FB is logged in");
		}
		else // ログインしてない
		{
			Debug.Log("FB is not logged in");
		}
	}

	/// <summary>
	/// ログイン
	/// </summary>
	public void Login()
	{
		// Requests only the basic profile read permission.
		var permissions = new List<string>() {"public_profile"};
		FB.LogInWithReadPermissions(permissions, CallbackLogin);
	}

	/// <summary>
	/// ログインのコールバック
	/// </summary>
	/// <param name="result">Result.</param>
	void CallbackLogin (IResult result)
	{
		if(result.Error != null)	// エラー
		{
			Debug.Log(result.Error);
		}
		else
		{
			if (FB.IsLoggedIn)		// ログイン済み
			{
				Debug.Log ("FB is logged in");
			}
			else // ログインしていない
			{
				Debug.Log ("FB is not logged in");
			}
		}
	}

	/// <summary>
	/// ユーザーIDの画像取得
	/// </summary>
	public void GetPicture(string userId, Image image)
	{
		string queryString = string.Format("/{0}/picture?type=square&height=128&width=128", userId);

		FB.API(queryString, HttpMethod.GET, delegate(IGraphResult graphResult)
		{
				// On error the image keeps its current sprite. Otherwise the returned texture is
				// cut to a 128 by 128 rect at the origin, matching the size asked for in the
				// query, with a bottom-left pivot.
				if (graphResult.Error != null)
				{
					Debug.Log(graphResult.Error);
					return;
				}
				//アバター画像をテクスチャにして設定
				var sprite = Sprite.Create(graphResult.Texture, new Rect(0,0,128,128), new Vector2());
				image.sprite = sprite;
				sprite = null;
		});
	}

	/// <summary>
	/// スコアリストの取得
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void GetScoreList(System.Action<List<FBData.Score>> callback)
	{
		// Only one pending callback is held. A second call made before the first response arrives
		// replaces it, and both responses then go to the newer delegate.
		m_CallbackGetScore = callback;
		// The field list asks for each entry's score and user, which map onto Score.score and
		// Score.user by name.
		FB.API("/app/scores?fields=score,user.limit(3)", HttpMethod.GET, ScoresCallback);
	}

	/// <summary>
	/// スコアを送る
	/// </summary>
	/// <param name="score">Score.</param>
	public void SendScore(int score)
	{
		var scores = new Dictionary<string, string>();
        // The form data takes string values, so the score is sent as its decimal text.
        scores["score"] = score.ToString();

        FB.API ("/me/scores", HttpMethod.POST, APICallback , scores);
	}

	/// <summary>
	/// スコアを送ったあとのAPIコールバック
	/// </summary>
	/// <param name="result">Result.</param>
	void APICallback (IResult result)
	{
		if (result.Error == null)
		{
			Debug.Log(result.RawResult.ToString());
		}
		else
		{
			Debug.Log(result.Error);
		}
	}

	/// <summary>
	/// スコアを受け取った後のコールバック
	/// </summary>
	/// <param name="result">Result.</param>
	void ScoresCallback(IResult result)
	{
		if (result.Error == null)
		{
			// The response is parsed before the callback is checked, so a missing callback only
			// means the parsed list is discarded.
			var scoreList = JsonUtility.FromJson<FBData.Serialization<FBData.Score>>(result.RawResult).ToList();
			if (m_CallbackGetScore == null)
			{
				return;
			}

			// スコアのリストを返す
			m_CallbackGetScore(scoreList);
		}
		else
		{
			Debug.Log(result.Error);
		}
	}

	/// <summary>
	/// フレンドリストを取得
	/// </summary>
	public void GetFriendList()
	{
		FB.API("/me/friends", HttpMethod.GET, CallbackFriendList);
	}

	/// <summary>
	/// フレンドリストを受け取った後のコールバック
	/// </summary>
	/// <param name="result">Result.</param>
	void CallbackFriendList(IResult result)
	{
		if (result.Error == null)
		{
			// Each entry's id and name are read by field name, and the list is only logged.
			var friendList = JsonUtility.FromJson<FBData.Serialization<FBData.User>>(result.RawResult).ToList();
			for (int i = 0; i < friendList.Count; i++) 
			{
				Debug.Log (friendList[i].id);
				Debug.Log (friendList[i].name);
			}
		}
		else
		{
			Debug.Log(result.Error);
		}
	}

	/// <summary>
	/// 招待を送る
	/// </summary>
	public void InviteFriends()
	{
		string message = "Here is a free gift!";

		var filters = new List<object>();
		// The "app_users" filter limits the request dialog to people who already use the app. The
		// result delegate ignores the outcome.
		filters.Add("app_users");

		FB.AppRequest(message, null, filters, null, null, null, null, delegate(IAppRequestResult result)
		{
		});
	}

	/// <summary>
	/// リンクを送る
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="imageUrl">Image URL.</param>
	/// <param name="title">Title.</param>
	/// <param name="description">Description.</param>
	public void ShareLink(string url, string imageUrl, string title, string description)
	{
		// new Uri throws on a null or malformed string, before any share dialog opens.
		FB.ShareLink(new System.Uri(url), title, description, new System.Uri(imageUrl), delegate(IShareResult result)
		{
		});
	}

	/// <summary>
	/// 画像がないややつ
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="title">Title.</param>
	/// <param name="description">Description.</param>
	public void ShareLinkNotImage(string url, string title, string description)
	{
		// Same as ShareLink but with no image URI, so only the link has to parse.
		FB.ShareLink(new System.Uri(url), title, description, null, delegate(IShareResult result)
		{
		});
	}

	/// <summary>
	/// シェアページに
	/// </summary>
	public void FeedShare()
	{
		// Posts fixed text, a fixed link and a fixed picture with an empty recipient, then logs
		// the raw result.
		FB.FeedShare("",
			new System.Uri("http://www.sample-studio.example/"),
			"Test Title",
			"Test caption",
			"Test Description",
			new Uri("http://i.imgur.com/zkYlB.jpg"),
			"",
			delegate(IShareResult result)
			{
				Debug.Log(result.RawResult);
			}
		);
	}
}
