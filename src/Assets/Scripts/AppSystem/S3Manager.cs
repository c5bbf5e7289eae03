/*
 * Uploads a file from persistentDataPath under an S3 key. The client is created on the first
 * upload and reused afterwards, and the result reaches onDone.
 */
using System;
using UnityEngine;

/// <summary>
/// S3へのアップロードを管理するクラス.
/// </summary>
public class S3Manager : Singleton<S3Manager>
{
	#region Fields

	private Amazon.S3.AmazonS3Client m_Client;

	#endregion

	#region Public Methods

	/// <summary>
	/// ファイルをアップロード.
	/// </summary>
	/// <param name="key">S3のキー</param>
	/// <param name="fileName">persistentDataPath内のファイル名</param>
	/// <param name="onDone">完了コールバック(成功ならtrue)</param>
	public void PostObject(string key, string fileName, Action<bool> onDone)
	{
		if (m_Client == null)
		{
			m_Client = new Amazon.S3.AmazonS3Client();
		}

		// For example, "save.dat" becomes persistentDataPath + "/save.dat".
		string localFile = Application.persistentDataPath + "/" + fileName;
		m_Client.PostObject(key, localFile, onDone);
	}

	#endregion
}
