/*
 * Central singleton for per-session game state: the life counts, the time scale, a stack of
 * back-key handlers, the loaded user, record and in-progress game data, and helpers that build
 * language-dependent share and server addresses. Lives change through DecreaseLife and
 * IncreaseLife, which also switch the background music by life level and update the life view,
 * while Reset refills them between runs. CreateUserData must run before the jewel, language or
 * address methods, because they dereference m_UserData without checks. Likewise,
 * CreateGameRecordData or LoadGameRecordData must run before any game-record method.
 * PlayerPrefsManager handles persistence, and SaveGameRecordData gathers score, stage and item
 * state from the view controllers just before it saves.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
///  ゲーム全体の制御を行うシステム
/// </summary>
public class GameSystem : Singleton<GameSystem> 
{
	/// <summary>
	/// The position of each code matters: GetCurrentLanguageIndex returns it and
	/// SetDefaultLanguageNation picks entries by fixed index (0 is the fallback "en", 1 is "jp"),
	/// so reordering changes both.
	/// </summary>
	public readonly string[] LANGUAGE_STR_LIST = new string[]
	{
		"en",
		"jp",
		"zh_tw",
		"zh_cn",
		"es",
		"fr",
		"ru",
		"de",
		"ko",
		"pt",
		"th",
		"ar"
	};

	/// <summary>
	/// PRODUCT_NAME becomes the first path segment of the address built by GetJalvanixUrl.
	/// </summary>
	public const string PRODUCT_NAME = "hsg";
	public const string BUNDLE_ID = "jp.ne.talratro.games.hsg";
	public const string BUNDLE_VERSION = "1.0.5";
	public const string BUNDLE_VERSION_CODE = "53";
	public const string REVIEW_URL = "https://play.google.com/store/apps/details?id=jp.ne.talratro.games.hsg";

	/// <summary>
	/// Non-generic stack of Action handlers; its top is mirrored in m_CallbackBackKey, which Update
	/// invokes on Escape, so entries are cast back with "as Action" when peeked.
	/// </summary>
	private Stack m_BackKeyEvent = new Stack();

	/// <summary>
	/// The maximum starts at 3, BuyIncreaseLife raises it to 4, and Reset returns it to 3 unless
	/// the run is a continue.
	/// </summary>
	private int m_MaxLifeCount = 3;
	private int m_CurLifeCount = 3;

	private UserData m_UserData;
	private UserRecordData m_UserRecordData;
	private GameRecordData m_GameRecordData;

	/// <summary>
	/// Both values are set in Init; m_TargetFrameRatio scales 60-fps step sizes to the actual
	/// target rate, and m_AnimationFrame is the per-frame animation step after that scaling.
	/// </summary>
	private float	m_AnimationFrame;
	private float	m_TargetFrameRatio;

	/// <summary>
	/// Only added to or reset to zero here; the running sum is read by callers through
	/// GetUseJewelBeforeGameStart.
	/// </summary>
	private int	m_UseJewelBeforeGameStart;

	// 今回のプレイがチュートリアルがどうかを一時的に保存しておく場所
	[HideInInspector]
	public bool IsTutorial = false;

	// チュートリアルに入る前の所持ジュエル数
	[HideInInspector]
	public int	OwnJewelCountBeforeTutorial = 0;

	// コンティニューの挑戦か否か
	[HideInInspector]
	public bool IsContinue = false;

	// エンドレスモードかどうか
	[HideInInspector]
	public bool IsEndlessMode = false;

	// ロードデータからゲームを始めたか否か
	[HideInInspector]
	public bool IsLoadDataContinue = false;

	// ゲーム進行時間測定用
	private float		m_GameStartTime;

	// バックキーボタンのバックアップ
	private Action m_CallbackBackKey = null;

	// アップロードしたファイル名と、新記録用ファイル名
	private string		m_UploadFileName;
	private string		m_UploadFileNameNewRecord;

	public void ClearBackKeyCallback()
	{
		// After clearing, Escape does nothing until another handler is pushed.
		m_BackKeyEvent.Clear();
		m_CallbackBackKey = null;
		Debug.Log("Android Clear : " + m_BackKeyEvent.Count);
	}

	// バックボタンが押されたら呼ぶ関数のスタックをつくる
	public void PushBackKeyCallback( Action callbackBackKey )
	{
		// The newest handler becomes active at once; earlier ones become active again only through
		// PopBackKeyCallback.
		m_BackKeyEvent.Push(callbackBackKey);		
		m_CallbackBackKey = callbackBackKey;
		Debug.Log("Android Push : " + m_BackKeyEvent.Count);
	}

	public void PopBackKeyCallback()
	{
		// Popping an empty stack is a no-op rather than an exception.
		if (m_BackKeyEvent.Count == 0 ) return;
		m_BackKeyEvent.Pop();
		if ( m_BackKeyEvent.Count != 0 )
		{
			// The handler beneath the popped one becomes active again; for example, push A, push
			// B, pop leaves A handling Escape.
			m_CallbackBackKey = m_BackKeyEvent.Peek() as Action;
		}
		else
		{
			m_CallbackBackKey = null;
		}
		Debug.Log("Android Pop : " + m_BackKeyEvent.Count);
	}

	void Update()
	{
		// On Android, Unity reports the hardware back button as KeyCode.Escape, so this routes it
		// to the active handler.
		if( Input.GetKeyDown (KeyCode.Escape))
		{
			if (m_CallbackBackKey != null)
			{
				m_CallbackBackKey();
			}
		}
	}

	public void Init()
	{
		Application.targetFrameRate = 60;
		Application.targetFrameRate = 30;
		// With a target of 30 this gives 60 / 30 = 2, doubling per-frame steps that were written
		// for 60 fps.
		m_TargetFrameRatio = 60.0f / (float)Application.targetFrameRate; 

		// At 30 fps this is (1/6) * 2 ≈ 0.333; GetAnimationFrameRate further multiplies it by
		// Time.timeScale.
		m_AnimationFrame = (1.0f / 6.0f) * m_TargetFrameRatio;
	}

	// ゲーム本処理の時間測定を開始する
	public void GameStartTimer()
	{
		// realtimeSinceStartup ignores Time.timeScale, so Pause does not stop this timer.
		m_GameStartTime = Time.realtimeSinceStartup;
	}

	// ゲームは何秒経過したか。リアルタイムで測る。
	public float GetGameElapseTime()
	{
		return Time.realtimeSinceStartup - m_GameStartTime;
	}
		
	public void CreateMasterDatas()
	{
		// Each table is constructed and the instance discarded; other methods then read the tables
		// through static accessors such as GameDefines.GetByKey and Stages.Get.
		new MasterData.GameDefines();
		new MasterData.Stages();
		new MasterData.StageWaves();
		new MasterData.StageWaveDetails();
		new MasterData.StageNpcs();
		new MasterData.StageSetGimics();
		new MasterData.StageBeats();
		new MasterData.Gimics();
		new MasterData.Npcs();
		new MasterData.NpcVehicles();
		new MasterData.NpcGimics();
		new MasterData.Shops();
		new MasterData.TextResources();
		new MasterData.Achievements();
	}

	public void SetLifeZero()
	{
		m_CurLifeCount = 0;
	}

	public bool IsLifeFull()
	{
		return m_CurLifeCount == m_MaxLifeCount;
	}

	public int GetLeftLife()
	{
		return m_CurLifeCount;
	}

	public void DecreaseLife()
	{
		m_CurLifeCount--;
		// Clamped at zero, so extra hits at zero keep IsGameOver true instead of going negative.
		if (m_CurLifeCount < 0)
		{
			m_CurLifeCount = 0;
		}

		int stage = Singleton<StageManager>.Instance.GetCurrentTotalStageNum();
		// With one life left the GAME_2 music plays, choosing by stage parity: odd total stage
		// numbers use _1 and even use _2, so stage 3 gives GAME_2_1.
		if (Singleton<GameSystem>.Instance.GetLifeCount() == 1)
		{
			if (stage%2 == 1)
			{
				Singleton<SoundManager>.Instance.PlayBGM(BGMLIST.GAME_2_1);
			}
			else
			{
				Singleton<SoundManager>.Instance.PlayBGM(BGMLIST.GAME_2_2);
			}
		}

		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_41_LIFEDOWN, 0.5f);

		// The view receives the new count after the clamp.
		Singleton<ViewControllerManager>.Instance.LifeViewController.DecreaseLife(m_CurLifeCount);
	}

	// ライフは最大値４になっているので全回復する
	public void BuyIncreaseLife()
	{
		// Raises the cap to 4 and refills to it; Reset(true) keeps this raised cap.
		m_MaxLifeCount = 4;
		m_CurLifeCount = m_MaxLifeCount;
	}

	public void IncreaseLife()
	{
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_42_LIFEUP, 0.5f);
		m_CurLifeCount++;
		// This music switch runs before the clamp below, so it also fires when lives were already
		// full; the parity rule matches DecreaseLife.
		if (m_CurLifeCount >= 2)
		{
			int stage = Singleton<StageManager>.Instance.GetCurrentTotalStageNum();
			if (stage%2 == 1)
			{
				Singleton<SoundManager>.Instance.PlayBGM(BGMLIST.GAME_1_1);
			}
			else
			{
				Singleton<SoundManager>.Instance.PlayBGM(BGMLIST.GAME_1_2);
			}
		}

		// An increment past the cap is undone and the life view is not updated; for example, with
		// a cap of 3, a count of 3 goes to 4 and back to 3 with no view call.
		if (m_CurLifeCount > m_MaxLifeCount)
		{
			m_CurLifeCount = m_MaxLifeCount;
			return;
		}

		if (m_CurLifeCount >= m_MaxLifeCount)
		{
			m_CurLifeCount = m_MaxLifeCount;
		}

		// The view gets the zero-based slot of the life just restored, so a new count of 2 passes
		// 1.
		Singleton<ViewControllerManager>.Instance.LifeViewController.IncreaseLife(m_CurLifeCount-1);
	}

	public int GetContinueJewel()
	{
		// The continue cost is a single GameDefines value and does not depend on stage or on how
		// many times the player has continued.
		int cost = MasterData.GameDefines.GetByKey("KEY_CONTINUE_NEED_JEWEL_COUNT_MAX");
		return cost;
	}

	public int GetLifeCount()
	{
		return m_CurLifeCount;
	}

	public int GetMaxLifeCount()
	{
		return m_MaxLifeCount;
	}

	public void UpdateGameScore(int score)
	{
		Singleton<ViewControllerManager>.Instance.ScoreViewController.UpdateScore(score);
	}

	public bool IsGameOver()
	{
		return m_CurLifeCount == 0;
	}

	public void Reset(bool isContinue)
	{
		IsContinue = isContinue;

		// Restores a time scale of 1 so a pause or fast-forward does not carry into the next run.
		Resume();

		// ライフを初回値に戻す
		m_CurLifeCount = m_MaxLifeCount;

		// A continue keeps the current cap (possibly 4) and the endless and load flags, and only
		// refills lives.
		if (isContinue)
		{
			// ライフ回復数値を引き継ぐ
			return;
		}

		// A fresh run drops the cap back to 3 and clears the mode flags.
		m_MaxLifeCount = 3;
		m_CurLifeCount = m_MaxLifeCount;

		IsEndlessMode = false;
		IsLoadDataContinue = false;
	}

	public void SetLifeCountForLoadData()
	{
		// Requires m_GameRecordData to have been loaded first; if it is null this throws.
		m_CurLifeCount = m_GameRecordData.m_CurLifeCount;
		m_MaxLifeCount = m_GameRecordData.m_MaxLifeCount;
	}
		
	public float GetAnimationFrameRate()
	{
		// Scaled by timeScale: 0 while paused and doubled at fast-forward ratio 2.
		return m_AnimationFrame * Time.timeScale;
	}

	public float GetFixAnimationFrameRate()
	{
		return m_AnimationFrame;
	}

	public float GetTargetFrameRatio()
	{
		return m_TargetFrameRatio;
	}

	public bool IsPause()
	{
		// Pause sets the scale to 0, so any zero time scale counts as paused here.
		return Time.timeScale == 0;
	}

	public void Pause()
	{
		SetGameSpeed(0);
	}

	public void Resume()
	{
		SetGameSpeed(1);
	}

	public void SetFastForwardSpeed(float ratio)
	{
		SetGameSpeed(ratio);
	}

	private void SetGameSpeed(float speed)
	{
		Time.timeScale = speed;
	}
		
	public void SaveUserData()
	{
		Singleton<PlayerPrefsManager>.Instance.SaveUserData();
	}

	public void SaveUserRecordData()
	{
		Singleton<PlayerPrefsManager>.Instance.SaveUserRecordData();
	}

	//------------------------------------------------------
	// UserDataの作成、破棄
	//------------------------------------------------------

	public bool CreateUserData()
	{
		m_UserData = Singleton<PlayerPrefsManager>.Instance.LoadUserData();
		// A missing record is replaced with a new one and saved at once; the user data is handled
		// separately below.
		m_UserRecordData = Singleton<PlayerPrefsManager>.Instance.LoadUserRecordData ();
		if( m_UserRecordData == null ) {
			m_UserRecordData = new UserRecordData();
			Singleton<GameSystem>.Instance.SaveUserRecordData ();
		}

		// ユーザーデータがあったら帰る
		if (m_UserData != null)
		{
			// Returns false when an existing user was loaded and true only when a new user is
			// created.
			return false;
		}

		Guid newGuid = Guid.NewGuid();

		// 新規作成
		m_UserData = new UserData();
		// The user name is a random GUID string, which GetS3KeyName later uses as a folder
		// segment.
		m_UserData.Name = newGuid.ToString();
		m_UserData.BonusDatas = new List<UserBonusData>();
			
		m_UserData.Jewel = MasterData.GameDefines.GetByKey("KEY_CREATE_USER_GET_JEWEL");
		// Must follow the assignment of m_UserData, because SetDefaultLanguageNation writes
		// through GetUserData.
		SetDefaultLanguageNation();

		Singleton<GameSystem>.Instance.SaveUserData();
		return true;
	}

	public void DeleteUserData()
	{
		// Until CreateUserData runs again, the getters return null and the jewel and language
		// methods throw.
		m_UserData = null;
		m_UserRecordData = null;
		m_GameRecordData = null;
	}

	public void DeleteGameRecordData()
	{
		m_GameRecordData = null;
	}

	public UserData GetUserData()
	{
		return m_UserData;
	}

	public UserRecordData GetUserRecordData()
	{
		return m_UserRecordData;
	}

	public void AddBonusData( UserBonusData bonusData )
	{
		// Loaded data may lack the list, so it is created lazily; RemoveBonusData does not do
		// this.
		if (m_UserData.BonusDatas == null)
		{
			m_UserData.BonusDatas = new List<UserBonusData>();
		}

		m_UserData.BonusDatas.Add(bonusData);
	}

	public void RemoveBonusData( UserBonusData bonusData)
	{
		m_UserData.BonusDatas.Remove(bonusData);
	}

	public int GetJewel()
	{
		return m_UserData.Jewel;
	}

	public void AddUseJewelBeforeGameStart (int useJewel)
	{
		m_UseJewelBeforeGameStart += useJewel;
	}

	public int GetUseJewelBeforeGameStart()
	{
		return m_UseJewelBeforeGameStart;
	}

	public void ResetUseJewelBeforeGameStart()
	{
		m_UseJewelBeforeGameStart = 0;
	}

	public bool IsEnoughJewel(int useJewel)
	{
		// An equal balance is enough; for example, 5 jewels with a cost of 5 returns true.
		if (m_UserData.Jewel < useJewel)
		{
			return false;
		}
		return true;
	}

	public bool UseJewel(int useJewel)
	{
		// Same test as IsEnoughJewel; on failure the balance is unchanged.
		if (m_UserData.Jewel < useJewel)
		{
			return false;
		}

		// Nothing is saved here; callers persist through SaveUserData.
		m_UserData.Jewel -= useJewel;


		// Only spending refreshes the top jewel display; the add and recover methods do not.
		Singleton<ViewControllerManager>.Instance.TopJewelVeiwController.UpdateJewel();
		return true;
	}

	public void RecoverJewel(int add)
	{
		// Adds without touching the record totals or achievements, unlike AddJewel.
		m_UserData.Jewel += add;
	}

	public void AddJewel( int add )
	{
		m_UserData.Jewel += add;

		// パーフェクトに達成状況を送信する
		Singleton<GameSystem>.Instance.GetUserRecordData().AddJewelCount( add );
		// The achievement receives the running total from the record, not the amount just added.
		Singleton<GameCenterManager>.Instance.SendGetJewelAchievement( Singleton<GameSystem>.Instance.GetUserRecordData().TotalJewelCount );	
	}

	// 無料ジュエルがスロットで出たとき
	public void AddGetFreeJewel( int add )
	{
		m_UserData.Jewel += add;

		// パーフェクトに達成状況を送信する
		Singleton<GameSystem>.Instance.GetUserRecordData().AddJewelCount( add );
		Singleton<GameCenterManager>.Instance.SendGetJewelAchievement( Singleton<GameSystem>.Instance.GetUserRecordData().TotalJewelCount );		

		// フリージュエルの取得数処理
		Singleton<GameSystem>.Instance.GetUserRecordData().AddGetFreeJewelCount();
		Singleton<GameCenterManager>.Instance.SendGetFreeJewelAchievement( Singleton<GameSystem>.Instance.GetUserRecordData().TotalGetFreeJewelCount );			
	}

	public void CreateGameRecordData()
	{
		m_GameRecordData = null;
		// Replaces any earlier record with an empty one.
		m_GameRecordData = new GameRecordData();
	}
		
	public void LoadGameRecordData()
	{
		m_GameRecordData = Singleton<PlayerPrefsManager>.Instance.LoadGameData();
	}

	public void SaveGameRecordData()
	{
		// Snapshots the live state into the record; m_GameRecordData must already exist.
		m_GameRecordData.m_Score = Singleton<ViewControllerManager>.Instance.ScoreViewController.GetScore();

		m_GameRecordData.m_StageId = Singleton<StageManager>.Instance.GetStageNum();
		m_GameRecordData.m_StageNum = Singleton<StageManager>.Instance.GetCurrentTotalStageNum();
		m_GameRecordData.m_MapId = Singleton<StageManager>.Instance.GetStageMapId();

		m_GameRecordData.m_CurLifeCount = m_CurLifeCount;
		m_GameRecordData.m_MaxLifeCount = m_MaxLifeCount;

		m_GameRecordData.m_FreeItemBoxCount  = Singleton<ViewControllerManager>.Instance.GimicSelectViewController.GetFreeItemBoxCount();
		// Selector slots 4, 5 and 6 are stored as free-item entries 0, 1 and 2.
		m_GameRecordData.m_FreeItemGimicIds[0]  = Singleton<ViewControllerManager>.Instance.GimicSelectViewController.GetSelectObjectGimicId(4);
		m_GameRecordData.m_FreeItemGimicIds[1]  = Singleton<ViewControllerManager>.Instance.GimicSelectViewController.GetSelectObjectGimicId(5);
		m_GameRecordData.m_FreeItemGimicIds[2]  = Singleton<ViewControllerManager>.Instance.GimicSelectViewController.GetSelectObjectGimicId(6);

		// The map view stores its guard info before the PlayerPrefs write below.
		Singleton<ViewControllerManager>.Instance.MapGimicViewController.SaveExistGuardInfo();

		Singleton<PlayerPrefsManager>.Instance.SaveGameData();
	}

	public GameRecordData GetGameRecordData()
	{
		return m_GameRecordData;
	}
	
	public void AddDeadNpcCount(int npcId, int beatId)
	{
		// Each death is counted twice: once by NPC id and once by beat id.
		m_GameRecordData.AddDeadNpcCount(npcId);
		m_GameRecordData.AddDeadNpcCountByBeat(beatId);
	}

	public int GetDeadNpcCount(int beatId)
	{
		int count = 0;
		// Beats 2 and 3 are pooled; with 4 deaths at beat 2 and 1 at beat 3, asking for either
		// beat returns 5.
		switch(beatId)
		{
		case 2:
		case 3:
			count += m_GameRecordData.GetDeadNpcByBeat(3);
			count += m_GameRecordData.GetDeadNpcByBeat(2);
			break;
		default:
			count = m_GameRecordData.GetDeadNpcByBeat(beatId);
			break;
		}

		return count;
	}

	// 共有等用のURLを作る
	public string GetUrlNation()
	{
		// Converts the underscore Chinese codes to hyphenated region form; other codes are
		// returned unchanged.
		string nation = this.m_UserData.LanguageSetting;
		if ( nation == "zh_tw" )
		{
			return "zh-TW";
		}
		else if ( nation == "zh_cn" )
		{
			return "zh-CN";
		}

		return this.m_UserData.LanguageSetting;
	}

	private void SetDefaultLanguageNation()
	{
		string nation = string.Empty;
		// Unlisted system languages, Arabic included, fall back to index 0 ("en"), so index 11 is
		// never chosen here.
		switch (Application.systemLanguage)
		{
		case SystemLanguage.Japanese:
			nation = LANGUAGE_STR_LIST[1];
			break;

		case SystemLanguage.Spanish:
			nation = LANGUAGE_STR_LIST[4];
			break;

		case SystemLanguage.Thai:
			nation = LANGUAGE_STR_LIST[10];
			break;

		case SystemLanguage.French:
			nation = LANGUAGE_STR_LIST[5];
			break;

		case SystemLanguage.German:
			nation = LANGUAGE_STR_LIST[7];
			break;

		case SystemLanguage.Russian:
			nation = LANGUAGE_STR_LIST[6];
			break;

		case SystemLanguage.Korean:
			nation = LANGUAGE_STR_LIST[8];
			break;

		case SystemLanguage.Portuguese:
			nation = LANGUAGE_STR_LIST[9];
			break;
			
		case SystemLanguage.ChineseTraditional:
			nation = LANGUAGE_STR_LIST[2];
			break;

		case SystemLanguage.ChineseSimplified:
			nation = LANGUAGE_STR_LIST[3];
			break;

		default:
			nation = LANGUAGE_STR_LIST[0];
			break;

		}
		// Writes through the singleton instance; this runs only from CreateUserData, after
		// m_UserData is set.
		Singleton<GameSystem>.Instance.GetUserData().LanguageSetting = nation;
	}

	// キャンペーン告知を以下記述する
	public string GetIntentPublicUrlForResult()
	{
		// Only "jp" gets the Japanese page; every other language gets the English one, and the
		// three methods below follow the same rule.
		if ( m_UserData.LanguageSetting == LANGUAGE_STR_LIST[1] )
		{
			return "http://www.fenbera.com/jp/trapdagang/pfshare/0001";
		}
		return "http://www.fenbera.com/en/trapdagang/pfshare/0001";
	}

	public string GetIntentPublicUrlForTop()
	{
		if ( m_UserData.LanguageSetting == LANGUAGE_STR_LIST[1] )
		{
			return "http://www.fenbera.com/jp/trapdagang/pfshare/0002";
		}
		return "http://www.fenbera.com/en/trapdagang/pfshare/0002";
	}

	public string GetIntentPublicUrlForRecord()
	{
		if ( m_UserData.LanguageSetting == LANGUAGE_STR_LIST[1] )
		{
			return "http://www.fenbera.com/jp/trapdagang/pfshare/0003";
		}
		return "http://www.fenbera.com/en/trapdagang/pfshare/0003";
	}

	public string GetFacebookPublicUrlForRecord()
	{
		if ( m_UserData.LanguageSetting == LANGUAGE_STR_LIST[1] )
		{
			return "http://www.fenbera.com/jp/trapdagang/fbshare/0003";
		}
		return "http://www.fenbera.com/en/trapdagang/fbshare/0003";
	}

	public string GetPublicUrl()
	{
		if ( m_UserData.LanguageSetting == LANGUAGE_STR_LIST[1] )
		{
			return "http://www.fenbera.com/jp/trapdagang/";
		}
		return "http://www.fenbera.com/en/trapdagang/";
	}

	public string GetAppLink()
	{
		return "https://fb.me/APP_LINK_ID";
	}

	// アップロードにS3を使う
	public string GetS3KeyName()
	{
		// The key is a fixed prefix, then the user's GUID, then the latest name from
		// CreateScreenShotFileName; before that call the name is null and the key ends at the
		// slash.
		return "share/img/" + Singleton<GameSystem>.Instance.GetUserData().Name + "/" + m_UploadFileName;
	}

	public string GetS3KeyNameNewRecord()
	{
		return "share/img/" + Singleton<GameSystem>.Instance.GetUserData().Name + "/" + m_UploadFileNameNewRecord;
	}

	public string GetImageUrl()
	{
		// Prefixes the storage key with the bucket's fixed base address.
		return "https://s3-ap-northeast-1.amazonaws.com/trapdagang/" + GetS3KeyName();
	}

	public string GetNewRecordImageUrl()
	{
		return "https://s3-ap-northeast-1.amazonaws.com/trapdagang/" + GetS3KeyNameNewRecord();
	}

	public string CreateScreenShotFileName()
	{
		// Each call makes a new timestamped name and overwrites the stored one, so keys built
		// afterwards point to the latest capture.
		m_UploadFileName = string.Format("screenshot{0}.png", TimeUtil.GetNowUnixTimeStamp());
		return m_UploadFileName;
	}

	public string CreateScreenShotFileNameNewRecord()
	{
		m_UploadFileNameNewRecord = string.Format("screenshotnewrecord{0}.png", TimeUtil.GetNowUnixTimeStamp());
		return m_UploadFileNameNewRecord;
	}

	public string GetScreenShotFileName()
	{
		// The local file name is fixed, unlike the timestamped upload names.
		return "screenshot.png";
	}

	public string GetScreenShotFileNameForNewRecord()
	{
		return "screenshotnewrecord.png";
	}

	// サーバーに送受信する際に使用する言語
	public int GetCurrentLanguageIndex()
	{
		// An unknown or null setting never matches, so the method returns 0, the same as "en".
		for (int i=0; i<LANGUAGE_STR_LIST.Length; ++i)
		{
			if (LANGUAGE_STR_LIST[i].CompareTo(this.m_UserData.LanguageSetting) == 0)
			{
				return i;
			}
		}
		return 0;
	}

	// サーバーに送受信、プラットフォーム取得の際に使用するもの
	public string GetPlatForm()
	{
		return "and";
	}

	// サーバーの情報取得用のURLを作る
	public string GetJalvanixUrl()
	{
		// For example, a "zh_tw" user gets the path segments hsg/zh-TW/and/.
		string url = string.Format("http://apps.fenbera.com/{0}/{1}/{2}/", PRODUCT_NAME, GetUrlNation(), GetPlatForm());
		return url;
	}
		
	public int CalcGameStartByStageId(int stageId)
	{
		MasterData.StageData data = MasterData.Stages.Get(stageId);

		// The start cost is the stage's master cost field; the player's state does not affect it.
		int cost = data.cost;
		return cost;
	}

	public void SaveData()
	{
		SaveUserData ();
		SaveUserRecordData ();
	}

	public bool IsBigFont ()
	{
		// Uses the same language set that ResourceManager.GetFont maps to the common font: these
		// return false, and all others, including "ar", return true.
		string lang = Singleton<GameSystem>.Instance.GetUserData().LanguageSetting;
		switch(lang)
		{
		case "jp":
		case "zh_tw":
		case "zh_cn":
		case "ko":
		case "th":
			return false;
		}

		return true;
	}

	void OnApplicationFocus(bool focus)
	{
		// Runs on both gaining and losing focus, forcing landscape-left each time.
		Screen.orientation = ScreenOrientation.LandscapeLeft;
	}
}
