/*
 * Plays one-shot sound effects through one AudioSource and music through another, indexing the
 * inspector clip arrays by SOUNDLIST and BGMLIST enum values. SoundOnOff mutes both sources by
 * zeroing their volume, and PlaySE checks for that zero volume. Music tracks the current track and
 * its stop position so that a stopped track can resume.
 */
using UnityEngine;

/// <summary>
/// SEとBGMを鳴らすクラス。
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
	/// <summary>
	/// ボリューム。
	/// </summary>
	private const float VOLUME = 0.5f;

	/// <summary>
	/// BGMを再生するAudioSource
	/// </summary> 
	[SerializeField]
	private AudioSource m_BGMAudioSource;

	/// <summary>
	/// SEを鳴らすAudioSource
	/// </summary>
	[SerializeField]
	private AudioSource m_SEAudioSource;

	/// <summary>
	/// BGMの配列。
	/// </summary>
	[SerializeField]
	private AudioClip[] m_BGMList;

	/// <summary>
	/// SEの配列。
	/// </summary>
	[SerializeField]
	private AudioClip[] m_SEList;

	/// <summary>
	/// Set by StopBGM and used by the parameterless PlayBGM to resume mid-track.
	/// </summary>
	private float m_StopTime;

	/// <summary>
	/// Starts as NONE so the first PlayBGM call always loads a clip.
	/// </summary>
	private BGMLIST m_CurrentBgm = BGMLIST.NONE;

	/// <summary>
	/// SEを鳴らす
	/// <br>時点で一回だけ鳴らす場合にはこの方法がベスト</br>
	/// </summary>
	/// <param name="sound">SOUNDLIST</param>
	public void PlaySE(SOUNDLIST sound, float volume = VOLUME)
	{
		int seIndex = (int)sound;
		// Enum values beyond the array are ignored rather than indexed.
		if(seIndex >= m_SEList.Length)
		{
			return;
		}

		// サウンドオフの場合には鳴らさない
		if (m_SEAudioSource.volume == 0)
		{
			return;
		}
		
		m_SEAudioSource.volume = volume;
		m_SEAudioSource.PlayOneShot(m_SEList[(int)sound], VOLUME);
	}

	/// <summary>
	/// BGMを再生する
	/// </summary>
	/// <param name="bgm">鳴らしたいBGMのBGMLIST</param>
	public void PlayBGM(BGMLIST bgm)
	{
		// 同じなら途中から再生
		if (m_CurrentBgm == bgm)
		{
			// For the same track, a stopped source resumes from the saved position and a playing
			// one is left alone rather than restarted.
			if (m_BGMAudioSource.isPlaying == false)
			{
				PlayBGM();
			}
			return;
		}
	
		// The track is recorded before the range check, so an out-of-range value is remembered and
		// later calls with it return early.
		m_CurrentBgm = bgm;
		int bgmIndex = (int)bgm;
		if(bgmIndex >= m_BGMList.Length)
		{
			return;
		}
		
		m_BGMAudioSource.clip = m_BGMList[bgmIndex];
		m_BGMAudioSource.time = 0;
		m_BGMAudioSource.Play();
	}

	public void PlayBGM()
	{
		if (m_BGMAudioSource.clip == null)
		{
			return;
		}
		
		// A saved position at or past the clip's length restarts the clip from 0.
		if( m_BGMAudioSource.clip.length <= m_StopTime)
		{
			m_StopTime = 0;	
		}			
		
		m_BGMAudioSource.time = m_StopTime;
		m_BGMAudioSource.Play();

	}

	/// <summary>
	///	BGMを停止する
	/// </summary>
	public void StopBGM()
	{
		// Saves the position before Stop, since the parameterless PlayBGM seeks back to it.
		m_StopTime = m_BGMAudioSource.time;
		m_BGMAudioSource.Stop();

	}

	public bool IsPlayingBGM()
	{
		return m_BGMAudioSource.isPlaying;
	}

	public void SoundOnOff (bool isOn)
	{
		if (isOn)
		{
			m_SEAudioSource.volume = VOLUME;
			m_BGMAudioSource.volume = VOLUME;
		}
		else
		{
			m_SEAudioSource.volume = 0;
			m_BGMAudioSource.volume = 0;
		}
	}

}
