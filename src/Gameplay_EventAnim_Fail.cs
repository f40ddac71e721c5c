/*
 * Fail event animation that also loops the "fail" animation on track 0 of its Spine skeleton
 * graphic when shown.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class Gameplay_EventAnim_Fail : Gameplay_EventAnimBase
{
    [SerializeField] private SkeletonGraphic ske;

    protected override void OnShow()
    {
        ske.AnimationState.SetAnimation(0, "fail", true);
    }

    public void OnMoveCompleted()
    {
    }

    public void OnMoveOut()
    {
    }
}
