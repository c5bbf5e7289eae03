/*
 * Shows a pulsing hint with a bobbing finger early in play, and turns touches on the map into held
 * fast-forward. Init hides the hint and clears the timers. ShowMessage starts the hint only while
 * the user's total play count is under 6, and outside the tutorial only on a fresh stage 1. Each
 * frame, Update animates the hint. On touch begin it sets game speed to 2.5 and stamps the start
 * time; on touch end it records how long it was held and restores speed 1. Pausing forces speed 0,
 * and deactivating the view restores speed 1.
 */
using MasterData;
using UnityEngine;
using UnityEngine.UI;
using Util;
public class FastForwardViewController : MonoBehaviour
{
	[SerializeField]
	private RectTransform m_RectTransform;
	[SerializeField]
	private Text m_Message;
	[SerializeField]
	private Outline m_MessageOutLine;
	[SerializeField]
	private Image m_Finger;
	private float m_Time;
	private float m_Ratio;
	/// <summary>
	/// Real time of the touch that started fast-forward. 0 means nothing is being held, and the
	/// touch-end branch checks this before recording.
	/// </summary>
	private float m_ElapseTime;
	public void Init()
	{
		this.HideMessage();
		this.SetActive(false);
		this.m_Ratio = 0f;
		this.m_Time = 0f;
		this.m_ElapseTime = 0f;
	}
	/// <summary>
	/// Turning the view off also resets game speed to 1, so hiding it never leaves the game
	/// fast-forwarded.
	/// </summary>
	public void SetActive(bool active)
	{
		base.gameObject.SetActive(active);
		if (!active)
		{
			Singleton<GameSystem>.Instance.SetFastForwardSpeed(1f);
		}
	}
	public bool IsShowMessage()
	{
		return this.m_Message.gameObject.activeSelf;
	}
	public void ShowMessage()
	{
		// In the tutorial the stage and continue checks are skipped. Otherwise the hint appears
		// only on stage 1 and not on a continued run.
		if (!Singleton<GameSystem>.Instance.IsTutorial)
		{
			if (Singleton<StageManager>.Instance.GetStageNum() != 1)
			{
				return;
			}
			if (Singleton<GameSystem>.Instance.IsContinue)
			{
				return;
			}
		}
		int totalPlayCount = Singleton<GameSystem>.Instance.GetUserRecordData().TotalPlayCount;
		// The play-count cap applies in both modes.
		if (totalPlayCount >= 6)
		{
			return;
		}
		// Alpha starts at 0 so Update fades the text and outline in from the first frame.
		this.m_Time = 0f;
		this.m_Ratio = 0f;
		Color color = this.m_Message.color;
		color.a = 0f;
		this.m_Message.color = color;
		color = this.m_MessageOutLine.effectColor;
		color.a = 0f;
		this.m_MessageOutLine.effectColor = color;
		this.m_Message.fontSize = 50;
		if (Singleton<GameSystem>.Instance.IsBigFont())
		{
			this.m_Message.fontSize = 40;
		}
		this.m_Message.text = TextResources.GetByKey("TUTORIAL_TIP1_MESSAGE");
		this.m_Message.font = Singleton<ResourceManager>.Instance.GetFont();
		this.m_Message.gameObject.SetActive(true);
		this.m_Finger.gameObject.SetActive(true);
	}
	public void HideMessage()
	{
		this.m_Message.gameObject.SetActive(false);
		this.m_Finger.gameObject.SetActive(false);
	}
	/// <summary>
	/// While paused this sets speed to 0 and returns false, so no touch begin or end is handled.
	/// </summary>
	private bool IsEnable()
	{
		if (Singleton<GameSystem>.Instance.IsPause())
		{
			Singleton<GameSystem>.Instance.SetFastForwardSpeed(0f);
			return false;
		}
		return true;
	}
	private void Update()
	{
		if (this.m_Message.gameObject.activeSelf && !Singleton<GameSystem>.Instance.IsPause())
		{
			// Unscaled time keeps the hint's timing independent of Time.timeScale.
			this.m_Time += Time.unscaledDeltaTime;
			// Outside the tutorial the hint hides after the configured show time. In the tutorial
			// it stays until HideMessage.
			if (!Singleton<GameSystem>.Instance.IsTutorial && this.m_Time >= GameDefines.GetByKey("KEY_FAST_FORWARD_SHOW_TIME"))
			{
				this.m_Message.gameObject.SetActive(false);
				this.m_Finger.gameObject.SetActive(false);
			}
			// Ratio runs from 0 to 1 over 2 seconds and maps to 0 to 180 degrees, so the sine
			// rises from 0 to 1 and back once per cycle. For example, ratio 0.5 gives 90 degrees,
			// wave 1, alpha 1 and the finger at y -400.
			this.m_Ratio += Time.unscaledDeltaTime * 0.5f;
			if (this.m_Ratio >= 1f)
			{
				this.m_Ratio = 0f;
			}
			float angle = Lerp.Linear(this.m_Ratio, 0f, 180f);
			float wave = Mathf.Sin(Mathf.Deg2Rad * angle);
			float alpha = Lerp.Linear(wave, 0f, 1f);
			Color color = this.m_Message.color;
			color.a = alpha;
			this.m_Message.color = color;
			color = this.m_MessageOutLine.effectColor;
			color.a = alpha;
			this.m_MessageOutLine.effectColor = color;
			this.m_Finger.transform.localPosition = Lerp.Linear(wave, new Vector3(645f, -420f, 0f), new Vector3(645f, -400f, 0f));
		}
		if (Input.touchCount == 0)
		{
			return;
		}
		if (Input.GetTouch(0).phase == TouchPhase.Began)
		{
			if (!this.IsEnable())
			{
				return;
			}
			Vector2 convertTouchPosition = Singleton<CanvasManager>.Instance.GetConvertTouchPosition(Input.GetTouch(0).position);
			// The converted touch is shifted by fixed offsets before the map lookup. Touches on
			// map rows with y of 4 or more start no fast-forward.
			convertTouchPosition.x += 949f;
			convertTouchPosition.y -= 545f;
			IntVector2 mapPoint = Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPoint(convertTouchPosition);
			if (mapPoint.y >= 4)
			{
				return;
			}
			Singleton<GameSystem>.Instance.GetGameRecordData().AddFastForwardCount();
			Singleton<GameSystem>.Instance.SetFastForwardSpeed(2.5f);
			this.m_ElapseTime = Time.realtimeSinceStartup;
		}
		if (Input.GetTouch(0).phase == TouchPhase.Ended)
		{
			// An end with m_ElapseTime at 0 means the begin was rejected, so nothing is recorded.
			if (!this.IsEnable() || this.m_ElapseTime == 0f)
			{
				return;
			}
			Singleton<GameSystem>.Instance.GetGameRecordData().AddFastForwardTime(Time.realtimeSinceStartup - this.m_ElapseTime);
			Singleton<GameSystem>.Instance.SetFastForwardSpeed(1f);
			this.m_ElapseTime = 0f;
		}
	}
}
