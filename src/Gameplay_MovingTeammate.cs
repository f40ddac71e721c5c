/*
 * A teammate that moves by itself while idle and rotates only while active. Awake takes both
 * attributes from the same object, replacing the inspector references, and disables both. OnEnable
 * then plays idle, which starts movement. ShootAction stops movement and plays the shoot
 * animation. Movement resumes after a timing fraction of the clip length.
 */
using System.Collections;
using UnityEngine;

public class Gameplay_MovingTeammate : Gameplay_Teammate
{
    [SerializeField] protected Gameplay_Attribute_AutoRotate autoRotate;
    [SerializeField] protected Gameplay_Attribute_Move autoMove;
    [SerializeField] protected float timing;

    private void Awake()
    {
        autoRotate = GetComponent<Gameplay_Attribute_AutoRotate>();
        autoMove = GetComponent<Gameplay_Attribute_Move>();
        autoMove.SetEnable(false);
        autoRotate.SetEnable(false);
    }

    private void OnEnable()
    {
        PlayAnim_Idle();
    }

    public override void PlayAnim_Idle()
    {
        base.PlayAnim_Idle();
        autoMove.SetEnable(true);
    }

    public override void PlayAnim_Sad()
    {
        base.PlayAnim_Sad();
        autoMove.SetEnable(false);
    }

    public override void PlayAnim_Happy()
    {
        base.PlayAnim_Happy();
        autoMove.SetEnable(false);
    }

    public override void Deactive()
    {
        autoRotate.SetEnable(false);
    }

    public override void Active()
    {
        autoRotate.SetEnable(true);
    }

    protected override IEnumerator ShootAction()
    {
        autoMove.SetEnable(false);
        anim.SetTrigger("shoot");
        yield return null;
        // Waiting one frame lets the shoot trigger take effect before the clip length is read.
        // Timing 0.5 on a 1 s clip gives a pause of about 0.5 s.
        float t = anim.GetCurrentAnimatorStateInfo(0).length - Time.deltaTime;
        float delay = t * timing;
        yield return new WaitForSeconds(delay);
        autoMove.SetEnable(true);
    }
}
