/*
 * Stores three data sets from GameSystem (user data, user records and game records) in
 * PlayerPrefs. Each is kept as JSON, encrypted to a Base64 string, under a key that is the SHA1 of
 * a fixed name. Each Save method serializes the object GameSystem holds now and flushes to disk at
 * once, and each Load method undoes those steps. The delete methods clear GameSystem's copy before
 * the stored entry.
 */
using System;
using UnityEngine;

public class PlayerPrefsManager : Singleton<PlayerPrefsManager>
{
	/// <summary>
	/// Plain key names. They are never used directly; every PlayerPrefs call passes them through
	/// Encryptor.SHA1 first.
	/// </summary>
	private string KEY_USER_DATA = "KEY_USER_DATA";
    private string KEY_USER_RECORD = "KEY_USER_RECORD";
	private string KEY_GAME_DATA = "KEY_GAME_DATA";

	public void DeleteUserData()
	{
		Singleton<GameSystem>.Instance.DeleteUserData();

		// DeleteAll removes every PlayerPrefs key, so record and game data are wiped here as well,
		// not just user data.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}
	#region UserData

	public void SaveUserData()
	{
		var json = JsonUtil.GetSerialize(Singleton<GameSystem>.Instance.GetUserData());
        PlayerPrefs.SetString(Encryptor.SHA1(KEY_USER_DATA), Encryptor.EncryptStringToBase64(json));
		PlayerPrefs.Save();
	}
	
	public UserData LoadUserData()
	{
        // GetString returns an empty string when the key is absent, which the check below turns
        // into a null result instead of a decrypt attempt.
        var cache = PlayerPrefs.GetString(Encryptor.SHA1(KEY_USER_DATA));
		if (String.IsNullOrEmpty(cache))
        {
            return null;
        }
        var str = Encryptor.DecryptStringToBase64(cache);
        return JsonUtil.GetDeserialize<UserData>(str);
	}
	#endregion
    #region UserRecord
	public void SaveUserRecordData()
	{
        var json = JsonUtil.GetSerialize(Singleton<GameSystem>.Instance.GetUserRecordData());
        PlayerPrefs.SetString(Encryptor.SHA1(KEY_USER_RECORD), Encryptor.EncryptStringToBase64(json));
		PlayerPrefs.Save();
	}
	
	public UserRecordData LoadUserRecordData()
	{
        var cache = PlayerPrefs.GetString(Encryptor.SHA1(KEY_USER_RECORD));
		if (String.IsNullOrEmpty(cache))
        {
            return null;
        }
        var str = Encryptor.DecryptStringToBase64(cache);
        return JsonUtil.GetDeserialize<UserRecordData>(str);
	}
	#endregion
	#region GameData
	/// <summary>
	/// 게임 정보 저장
	/// </summary>
	public void SaveGameData()
	{
		var json = JsonUtil.GetSerialize(Singleton<GameSystem>.Instance.GetGameRecordData());
        PlayerPrefs.SetString(Encryptor.SHA1(KEY_GAME_DATA), Encryptor.EncryptStringToBase64(json));
		PlayerPrefs.Save();
	}
	
	public GameRecordData LoadGameData()
	{
        var cache = PlayerPrefs.GetString(Encryptor.SHA1(KEY_GAME_DATA));
		if (String.IsNullOrEmpty(cache))
        {
            return null;
        }
        var str = Encryptor.DecryptStringToBase64(cache);
        return JsonUtil.GetDeserialize<GameRecordData>(str);
	}

	public void DeleteGameData()
	{
		Singleton<GameSystem>.Instance.DeleteGameRecordData();

		// An empty string is stored rather than the key being deleted; LoadGameData treats empty
		// as missing and returns null.
		PlayerPrefs.SetString(Encryptor.SHA1(KEY_GAME_DATA), string.Empty);
		PlayerPrefs.Save();	
	}
	#endregion
}
