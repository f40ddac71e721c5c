/*
 * Match start banner whose text is set from the match data's name before it is shown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Gameplay_EventAnim_MatchStart : Gameplay_EventAnimBase
{
    [SerializeField] private TextMeshProUGUI text_level;

    public void SetLevel(MatchData matchData)
    {
        text_level.text = matchData.matchName;
    }
}
