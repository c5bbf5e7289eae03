/*
 * Plays a sprite sequence on an Image from Update at a fixed 10 frames per second, scaled by
 * Time.deltaTime. StartAnimation activates the object and shows the first sprite. Each Update then
 * turns the elapsed time into a sprite index. At the end, a looping animation wraps around, and a
 * one-shot animation hides its object and reports finished.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 登録したスプライトを順番に切り替えるアニメーション
/// </summary>
public class SpriteAnimation : MonoBehaviour
{
	// 1秒あたりのコマ数（GameSystem.GetAnimationFrameRateと同じ速さ: 60fps換算で6フレームに1コマ）
	private const float FRAMES_PER_SECOND = 10.0f;

	#region SerializeField

	// 表示先
	[SerializeField]
	private Image m_Image;

	// コマ（先頭から順に表示する）
	[SerializeField]
	private Sprite[] m_Sprites;

	#endregion

	#region 状態

	// 経過コマ数
	private float m_Frame;
	// 表示中のコマ番号
	private int m_Index;
	// ループ再生
	private bool m_IsLoop;
	// 再生中
	private bool m_IsPlaying;

	#endregion

	/// <summary>
	/// 再生を開始する（表示して先頭のコマから）
	/// </summary>
	public void StartAnimation(bool isLoop)
	{
		m_IsLoop = isLoop;
		m_Frame = 0.0f;
		m_Index = 0;
		gameObject.SetActive(true);

		// With no sprites, the object stays active but IsFinished is true at once.
		if (GetSpriteCount() == 0)
		{
			// コマが無い場合はすぐ終了
			m_IsPlaying = false;
			return;
		}

		m_IsPlaying = true;
		SetSprite(m_Index);
	}

	/// <summary>
	/// 再生が終わったか（ループ再生中は終わらない）
	/// </summary>
	public bool IsFinished()
	{
		return !m_IsPlaying;
	}

	private void Update()
	{
		if (!m_IsPlaying)
		{
			return;
		}

		int count = GetSpriteCount();
		// At 60 fps, deltaTime is about 0.0167, which adds about 0.167 per frame, so the sprite
		// changes every 6 frames.
		m_Frame += GetFrameStep();

		int index = (int)m_Frame;
		if (index >= count)
		{
			if (!m_IsLoop)
			{
				// 最後のコマを表示し終えたら消す
				m_IsPlaying = false;
				gameObject.SetActive(false);
				return;
			}

			// The modulo also covers a long frame that overshoots, e.g. 4 sprites and m_Frame 5.3
			// gives 1.3, which is index 1.
			m_Frame %= count;
			index = (int)m_Frame;
		}

		// The sprite is assigned only when the index changes.
		if (index != m_Index)
		{
			m_Index = index;
			SetSprite(m_Index);
		}
	}

	private int GetSpriteCount()
	{
		return m_Sprites.Length;
	}

	// timeScaleに従う（ポーズ中は止まる）
	private float GetFrameStep()
	{
		return Time.deltaTime * FRAMES_PER_SECOND;
	}

	private void SetSprite(int index)
	{
		m_Image.sprite = m_Sprites[index];
	}
}
