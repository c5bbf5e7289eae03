/*
 * Wraps Everyplay recording with two flags: recording now, and a finished recording available to
 * share. StartRecording and StopRecording each ignore a call that would repeat the current state.
 * Reset and Init stop any live recording and clear both flags. ShowShare only opens the sharing
 * modal after a stop.
 */
using UnityEngine;

/// <summary>
/// Everyplay(プレイ動画の録画と共有)を管理するクラス.
/// </summary>
public class EveryplayManager : Singleton<EveryplayManager>
{
	#region Fields

	private bool m_IsRecording;
	private bool m_IsRecordingFinished;

	#endregion

	#region Public Methods

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init()
	{
		Reset();
		Debug.Log("EveryplayManager Init");
	}

	/// <summary>
	/// ゲーム開始時に録画状態を戻す.
	/// </summary>
	public void Reset()
	{
		if (m_IsRecording)
		{
			Everyplay.StopRecording();
		}
		m_IsRecording = false;
		m_IsRecordingFinished = false;
	}

	/// <summary>
	/// Everyplayの動画一覧を表示.
	/// </summary>
	public void Show()
	{
		Everyplay.Show();
	}

	/// <summary>
	/// 録画開始.
	/// </summary>
	public void StartRecording()
	{
		if (m_IsRecording)
		{
			return;
		}
		m_IsRecording = true;
		// Starting again hides the previous recording from ShowShare until the next stop.
		m_IsRecordingFinished = false;
		Everyplay.StartRecording();
	}

	/// <summary>
	/// 録画停止.
	/// </summary>
	public void StopRecording()
	{
		if (!m_IsRecording)
		{
			return;
		}
		m_IsRecording = false;
		// Only a stop that ends a live recording makes a video shareable.
		m_IsRecordingFinished = true;
		Everyplay.StopRecording();
	}

	/// <summary>
	/// 録画が終わって共有できる動画があるか.
	/// </summary>
	/// <returns>録画済みならtrue</returns>
	public bool IsRecordingFinished()
	{
		return m_IsRecordingFinished;
	}

	/// <summary>
	/// 録画した動画をスコア付きで共有.
	/// </summary>
	/// <param name="score">スコア</param>
	public void ShowShare(int score)
	{
		if (!m_IsRecordingFinished)
		{
			return;
		}
		// The score is attached as metadata before the modal opens.
		Everyplay.SetMetadata("score", score);
		Everyplay.ShowSharingModal();
	}

	#endregion
}
