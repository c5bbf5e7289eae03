/*
 * Shows a blinking recording indicator and drives a recording session through EveryplayManager.
 * Init hides the view and StartRecording shows it, so Update only runs while a recording is
 * active. Update pulses the image alpha and asks GimicSelectViewController to stop once 60 real
 * seconds have passed or the game is over.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordingViewController : MonoBehaviour
{
	[SerializeField]
	private Image m_RecordingImage = null;

	private float m_Ratio;
	private float m_StartRecordingTime;

	public void Init()
	{
		gameObject.SetActive(false);
	}

	public void StartRecording()
	{
		// The ratio is reset so each session's pulse starts from the same point.
		m_Ratio = 0;
		UpdateColor(m_Ratio);

		gameObject.SetActive(true);

		Singleton<GameSystem>.Instance.GetGameRecordData().AddRecordingCount();
		// Unscaled real time is used, so pausing via timeScale still counts toward the 60-second
		// limit.
		m_StartRecordingTime = Time.realtimeSinceStartup;
		Singleton<EveryplayManager>.Instance.StartRecording();
	}

	public void StopRecording()
	{
		Singleton<EveryplayManager>.Instance.StopRecording();
		gameObject.SetActive(false);
	}

	private void Update()
	{
		// Adding 0.5 per unscaled second wraps the ratio every 2 seconds, so one pulse lasts 2
		// seconds whatever the frame rate.
		m_Ratio += Time.unscaledDeltaTime * 0.5f;
		if(m_Ratio >= 1)
		{
			m_Ratio = 0;
		}

		float rotate = Util.Lerp.Linear(m_Ratio, 0, 180);
		float alpha = Mathf.Sin(Mathf.Deg2Rad * rotate);
		UpdateColor(alpha);

		float currentTime = Time.realtimeSinceStartup;
		if(currentTime - m_StartRecordingTime >= 60)
		{
			// This check runs every frame while the view stays active.
			Singleton<ViewControllerManager>.Instance.GimicSelectViewController.OnClickStopRecording();
		}

		if(Singleton<GameSystem>.Instance.IsGameOver())
		{
			Singleton<ViewControllerManager>.Instance.GimicSelectViewController.OnClickStopRecording();
		}
	}

	private void UpdateColor(float ratio)
	{
		Color color = m_RecordingImage.color;
		color.a = Util.Lerp.Linear(ratio, 1, 0);
		m_RecordingImage.color = color;
	}
}
