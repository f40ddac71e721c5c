/*
 * Goal event animation that shows the score as "my - opponent", so SetScore(2, 1) gives "2 - 1".
 * When shown, it loops the "cheer" Spine animation on track 0.
 */
using TMPro;
using UnityEngine;

public class Gameplay_EventAnim_Goal : Gameplay_EventAnimBase
{
    [SerializeField] private TextMeshProUGUI text_score;
    [SerializeField] private Spine.Unity.SkeletonGraphic ske;

    public void SetScore(int myScore, int oppScore)
    {
        text_score.text = string.Format("{0} - {1}", myScore, oppScore);
    }

    protected override void OnShow()
    {
        ske.AnimationState.SetAnimation(0, "cheer", true);
    }

    public void OnMoveCompleted()
    {
    }

    public void OnMoveOut()
    {
    }
}
