/*
 * Counts the shown number from its current value to a target over one second. SetValue starts a
 * count, Update advances it each frame, and IsFinishCounting reports when it has landed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// リザルトの数値カウントアップ表示
/// SetValueした値まで、表示中の値から一定時間で数えていく
/// </summary>
public class ValueCountingObject : MonoBehaviour
{
	// 数え終わるまでの時間（秒）
	private const float COUNT_TIME = 1.0f;

	[SerializeField]
	private Text m_Text = default;

	// 表示中の値
	private int m_CurrentValue = 0;
	// 数え始めの値
	private int m_StartValue = 0;
	// 目標の値
	private int m_NextValue = 0;
	// 経過割合（0～1）
	private float m_Ratio = 1.0f;

	/// <summary>
	/// 0を表示して止める
	/// </summary>
	public void Init()
	{
		m_CurrentValue = 0;
		m_StartValue = 0;
		m_NextValue = 0;
		m_Ratio = 1.0f;
		UpdateText(m_CurrentValue);
	}

	/// <summary>
	/// 表示中の値からvalueまで数え始める
	/// </summary>
	public void SetValue(int value)
	{
		// Starting from the shown value lets a new target interrupt a running count without
		// jumping.
		m_StartValue = m_CurrentValue;
		m_NextValue = value;

		if (m_CurrentValue == m_NextValue)
		{
			m_Ratio = 1.0f;
			UpdateText(m_CurrentValue);
			return;
		}

		m_Ratio = 0.0f;
	}

	/// <summary>
	/// 目標の値まで数え終わったか
	/// </summary>
	public bool IsFinishCounting()
	{
		return m_CurrentValue == m_NextValue;
	}

	private void Update()
	{
		if (IsFinishCounting())
		{
			return;
		}

		m_Ratio += Time.deltaTime / COUNT_TIME;
		if (m_Ratio >= 1.0f)
		{
			m_Ratio = 1.0f;
			m_CurrentValue = m_NextValue;
		}
		else
		{
			// The difference is taken in long so it cannot overflow int. From 100 to 600 at ratio
			// 0.5, this shows 350, and truncation keeps the value short of the target until the
			// ratio reaches 1.
			m_CurrentValue = m_StartValue + (int)(((long)m_NextValue - m_StartValue) * m_Ratio);
		}

		UpdateText(m_CurrentValue);
	}

	private void UpdateText(int value)
	{
		m_Text.text = value.ToString();
	}
}
