/*
 * End-of-match result popup. SetResult writes "Win" or "Lose", and SetScore writes "my -
 * opponent", e.g. "3 - 2".
 */
using TMPro;
using UnityEngine;

public class Gameplay_EventAnim_Result : Gameplay_EventAnimBase
{
    [SerializeField] private TextMeshProUGUI text_result;
    [SerializeField] private TextMeshProUGUI text_score;

    public void SetResult(bool isWin)
    {
        text_result.text = isWin ? "Win" : "Lose";
    }

    public void SetScore(int myScore, int oppScore)
    {
        text_score.text = string.Format("{0} - {1}", myScore, oppScore);
    }
}
