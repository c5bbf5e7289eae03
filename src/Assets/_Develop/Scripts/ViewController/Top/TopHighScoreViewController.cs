/*
 * Writes the user's best score into a text label, padded to eight digits.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopHighScoreViewController : MonoBehaviour
{
    [SerializeField]
    private Text m_ScoreText = null;

    private readonly string FORMAT = "HIGH-SCORE\n<color=white>{0:D8}</color>";

    public void Init()
    {
        this.m_ScoreText.text = string.Format(FORMAT, Singleton<GameSystem>.Instance.GetUserRecordData().MaxScore);
    }
}
