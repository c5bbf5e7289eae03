/*
 * Player-record panel that slides up to show lifetime stats from GameSystem's record data, with
 * share buttons. Show fills each stat text, using "-" for any record that is zero, and checks for
 * a saved new-record screenshot to choose which share flow to use. It also registers a back-key
 * handler that OnClickCloseButton later pops. Update slides the panel with the same ratio
 * animation as the options panel and deactivates it after hiding. The share buttons work only
 * while no slide is running.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TopPlayerRecordViewController : MonoBehaviour
{
	public enum STATE
	{
		NONE,
		SHOW_INIT,
		SHOW_LOOP,
		HIDE_INIT,
		HIDE_LOOP,
		FINISH,
	}

	[SerializeField]
	private GameObject m_BackButton;
	[SerializeField]
	private Text m_MaxPlayCount;
	[SerializeField]
	private Text m_MaxWave;
	[SerializeField]
	private Text m_MaxWaveWithOutContinue;
	[SerializeField]
	private Text m_MaxScore;
	[SerializeField]
	private Text m_MaxScoreWithOutContinue;
	[SerializeField]
	private Text m_MaxCombo;
	[SerializeField]
	private Text m_MaxKillNpc;
	private STATE				m_State;
	private float				m_Ratio;
	private System.Action		m_CallbackHide = null;

	private readonly Vector3 SHOW_POSITION = Vector3.zero;
	private readonly Vector3 HIDE_POSITION = new Vector3(0,-1200,0);
	private readonly float SPEED = 4f;

	/// <summary>
	/// Set in Show from whether the new-record screenshot file exists. It chooses between sharing
	/// with the image and sharing a plain message.
	/// </summary>
	private bool				m_IsShareHighScore; // 공유 버튼. 하이스코어가 하나라도 있는지 여부.

	private void Update()
	{
		switch (m_State)
		{
		case STATE.SHOW_INIT:
			m_Ratio = 0f;
			ChangeState(STATE.SHOW_LOOP);
			break;
		case STATE.SHOW_LOOP:
			m_Ratio += Time.deltaTime * SPEED;
			if (m_Ratio >= 1f)
			{
				m_Ratio = 1f;
				ChangeState(STATE.FINISH);
			}
			transform.localPosition = Util.Lerp.EaseOutQuad(m_Ratio, HIDE_POSITION, SHOW_POSITION);
			break;
		case STATE.HIDE_INIT:
			m_Ratio = 0f;
			ChangeState(STATE.HIDE_LOOP);
			break;
		case STATE.HIDE_LOOP:
			m_Ratio += Time.deltaTime * SPEED;
			if (m_Ratio >= 1f)
			{
				m_Ratio = 1f;
				ChangeState(STATE.FINISH);
				
				this.gameObject.SetActive(false);
			}
			transform.localPosition = Util.Lerp.EaseOutQuad(m_Ratio, SHOW_POSITION, HIDE_POSITION);
			break;
		}
	}

	private void ChangeState(STATE state)
	{
		m_State = state;
	}

	/// <summary>
	/// The back-key callback is pushed before anything else, so it is registered even if a later
	/// step in Show throws.
	/// </summary>
	public void Show(System.Action callbackHide)
	{
		// back key
		Singleton<GameSystem>.Instance.PushBackKeyCallback( () =>
		{
			OnClickCloseButton();
		});

		m_CallbackHide = callbackHide;

		// max play count
		var recordValue = Singleton<GameSystem>.Instance.GetUserRecordData().TotalPlayCount;
		if (recordValue != 0)
		{
			m_MaxPlayCount.text = string.Format(MasterData.TextResources.GetByKey("RECORD_TOTAL_PLAY"),
				Singleton<GameSystem>.Instance.GetUserRecordData().TotalPlayCount);
		}
		else
		{
			m_MaxPlayCount.text = string.Format(MasterData.TextResources.GetByKey("RECORD_TOTAL_PLAY"), "-");
		}
		m_MaxPlayCount.font = Singleton<ResourceManager>.Instance.GetFont();

		// max wave count
		recordValue = Singleton<GameSystem>.Instance.GetUserRecordData().MaxStage;
		if (recordValue != 0)
		{
			m_MaxWave.text = string.Format(MasterData.TextResources.GetByKey("RECORD_MAX_WAVE"),
				Singleton<GameSystem>.Instance.GetUserRecordData().MaxStage);
		}
		else
		{
			m_MaxWave.text = string.Format(MasterData.TextResources.GetByKey("RECORD_MAX_WAVE"), "-");
		}
		m_MaxWave.font = Singleton<ResourceManager>.Instance.GetFont();


		// max wave without continue count
		recordValue = Singleton<GameSystem>.Instance.GetUserRecordData().MaxStageWithOutContinue;
		if (recordValue != 0)
		{
			m_MaxWaveWithOutContinue.text = string.Format(MasterData.TextResources.GetByKey("RECORD_MAX_WAVE_WITHOUT_CONTINUE"),
				Singleton<GameSystem>.Instance.GetUserRecordData().MaxStageWithOutContinue);
		}
		else
		{
			m_MaxWaveWithOutContinue.text = string.Format(MasterData.TextResources.GetByKey("RECORD_MAX_WAVE_WITHOUT_CONTINUE"), "-");
		}
		m_MaxWaveWithOutContinue.font = Singleton<ResourceManager>.Instance.GetFont();

		// max score
		recordValue = Singleton<GameSystem>.Instance.GetUserRecordData().MaxScore;
		if (recordValue != 0)
		{
			m_MaxScore.text = string.Format(MasterData.TextResources.GetByKey("RECORD_MAX_SCORE"),
				Singleton<GameSystem>.Instance.GetUserRecordData().MaxScore);
		}
		else
		{
			m_MaxScore.text = string.Format(MasterData.TextResources.GetByKey("RECORD_MAX_SCORE"), "-");
		}
		m_MaxScore.font = Singleton<ResourceManager>.Instance.GetFont();

		// max score without continue
		recordValue = Singleton<GameSystem>.Instance.GetUserRecordData().MaxScoreWithOutContinue;
		if (recordValue != 0)
		{
			m_MaxScoreWithOutContinue.text = string.Format(MasterData.TextResources.GetByKey("RECORD_MAX_SCORE_WITHOUT_CONTINUE"),
				Singleton<GameSystem>.Instance.GetUserRecordData().MaxScoreWithOutContinue);
		}
		else
		{
			m_MaxScoreWithOutContinue.text = string.Format(MasterData.TextResources.GetByKey("RECORD_MAX_SCORE_WITHOUT_CONTINUE"), "-");
		}
		m_MaxScoreWithOutContinue.font = Singleton<ResourceManager>.Instance.GetFont();

		// max combo
		recordValue = Singleton<GameSystem>.Instance.GetUserRecordData().MaxComboCount;
		if (recordValue != 0)
		{
			m_MaxCombo.text = string.Format(MasterData.TextResources.GetByKey("RECORE_MAX_COMBO"),
				Singleton<GameSystem>.Instance.GetUserRecordData().MaxComboCount);
		}
		else
		{
			m_MaxCombo.text = string.Format(MasterData.TextResources.GetByKey("RECORE_MAX_COMBO"), "-");
		}
		m_MaxCombo.font = Singleton<ResourceManager>.Instance.GetFont();

		// max kill npc
		recordValue = Singleton<GameSystem>.Instance.GetUserRecordData().TotalKillNpc;
		if (recordValue != 0)
		{
			m_MaxKillNpc.text = string.Format(MasterData.TextResources.GetByKey("RECORD_MAX_KILL_ENEMY"),
				Singleton<GameSystem>.Instance.GetUserRecordData().TotalKillNpc);
		}
		else
		{
			m_MaxKillNpc.text = string.Format(MasterData.TextResources.GetByKey("RECORD_MAX_KILL_ENEMY"), "-");
		}
		m_MaxKillNpc.font = Singleton<ResourceManager>.Instance.GetFont();

		// 공유.
		var filename = Application.persistentDataPath + "/" + Singleton<GameSystem>.Instance.GetScreenShotFileNameForNewRecord();
		m_IsShareHighScore = System.IO.File.Exists(filename);

		this.transform.localPosition = HIDE_POSITION;
		this.gameObject.SetActive(true);
		ChangeState(STATE.SHOW_INIT);
	}
	public void Hide()
	{
		if(m_CallbackHide != null)
		{
			m_CallbackHide();
		}
		this.transform.localPosition = SHOW_POSITION;
		ChangeState(STATE.HIDE_INIT);
	}
	private void IntentShareHighScore()
	{
		// The share text is the formatted title with the max score, then the hashtag, then a
		// newline and the public record URL. The URL is also passed separately to Share.
		var path = Application.persistentDataPath + "/" + Singleton<GameSystem>.Instance.GetScreenShotFileNameForNewRecord();
		var score = Singleton<GameSystem>.Instance.GetUserRecordData().MaxScore;
		var title = string.Format(MasterData.TextResources.GetByKey("RESULT_SHARE_TITLE"), score);
		title += " #trapdagang";
		title += string.Format("\n{0}", Singleton<GameSystem>.Instance.GetIntentPublicUrlForRecord());
		Singleton<ShareManager>.Instance.Share(title,
			path,
			Singleton<GameSystem>.Instance.GetIntentPublicUrlForRecord());
		// The tracking call is attached as the share sheet's close callback, so it fires when the
		// sheet closes, not when Share is called.
		Singleton<ShareManager>.Instance.CallSetCloseCallback(() =>
		{
			Singleton<TapjoyManager>.Instance.Tracking("share",
				"share-total",
				"intent",
				"record");
		});
	}
	/// <summary>
	/// Used when no record screenshot exists. It shares the top-screen message and URL with an
	/// empty image path, so no image is sent.
	/// </summary>
	private void IntentShareNoneHighScore()
	{
		Singleton<TapjoyManager>.Instance.Tracking("record",
			"record-total",
			"share");
		var title = MasterData.TextResources.GetByKey("TOP_SHARE_MESSAGE");
		title += " #trapdagang";
		title += string.Format("\n{0}", Singleton<GameSystem>.Instance.GetIntentPublicUrlForTop());
		Singleton<ShareManager>.Instance.Share(title,
			string.Empty,
			Singleton<GameSystem>.Instance.GetIntentPublicUrlForTop());
		Singleton<ShareManager>.Instance.CallSetCloseCallback(() =>
		{
			Singleton<TapjoyManager>.Instance.Tracking("share",
				"share-total",
				"intent",
				"record");
		});
	}
	public void OnClickCloseButton()
	{	
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_2_CLICK_CLOSE, 0.5f);
		Hide();
		Singleton<GameSystem>.Instance.PopBackKeyCallback();
	}
	public void OnClickShareButton()
	{
		// FINISH is reached at the end of both show and hide slides, so taps during either
		// animation are ignored.
		if (m_State != STATE.FINISH)
		{
			return;
		}
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		if (m_IsShareHighScore)
		{
			IntentShareHighScore();
		}
		else
		{
			IntentShareNoneHighScore();	
		}
	}
	public void OnClickFBButton()
	{
		if (m_State != STATE.FINISH)
		{
			return;
		}
		var sound = Singleton<SoundManager>.Instance;
		var gameSystem = Singleton<GameSystem>.Instance;
		sound.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		// Without a network the error dialog is shown and neither tracking nor sharing happens.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Singleton<DialogManager>.Instance.MessageDialogViewController.ShowNetworkError(null);
			return;
		}
		Singleton<TapjoyManager>.Instance.Tracking("share",
			"share-total",
			"facebook_record");
		if (!m_IsShareHighScore)
		{
			Singleton<FacebookManager>.Instance.ShareLinkNotImage( gameSystem.GetFacebookPublicUrlForRecord(),
																	string.Empty,
																	MasterData.TextResources.GetByKey("TOP_SHARE_MESSAGE"));
		}
		else
		{	

			// A new screenshot file name is created before the upload, and the upload below reads
			// that name. The order of these two calls matters.
			gameSystem.CreateScreenShotFileNameNewRecord();

			// The loading overlay stays up until the upload callback fires, whether or not the
			// upload succeeds.
			Singleton<LoadingManager>.Instance.Show();
			Singleton<S3Manager>.Instance.PostObject(gameSystem.GetS3KeyNameNewRecord(),
													gameSystem.GetScreenShotFileNameForNewRecord(),
													isSuccess =>
													{
														Singleton<LoadingManager>.Instance.Hide();
														var score = gameSystem.GetUserRecordData().MaxScore;
														var title = string.Format(MasterData.TextResources.GetByKey("RESULT_SHARE_TITLE"), score);
														var message = MasterData.TextResources.GetByKey("RESULT_SHARE_MESSAGE");

														// On success the uploaded image's URL goes with the
														// link; on failure the same title and message are
														// shared without an image.
														if( isSuccess )
														{
															Singleton<FacebookManager>.Instance.ShareLink(gameSystem.GetFacebookPublicUrlForRecord(),
																														gameSystem.GetNewRecordImageUrl(),
																														title,
																														message);
														}
														else
														{
															Singleton<FacebookManager>.Instance.ShareLinkNotImage(gameSystem.GetFacebookPublicUrlForRecord(),
																														title,
																														message);
														}
													});
		}
	}
}
