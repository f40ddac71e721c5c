/*
 * Teammate whose auto-rotate attribute is on only between Active and Deactive. Awake turns it off
 * at start.
 */
using System.Collections;
using UnityEngine;

public class Gameplay_RotateTeammate : Gameplay_Teammate
{
    [SerializeField] protected Gameplay_Attribute_AutoRotate autoRotate;
    [SerializeField] protected float timing;
    private void Awake()
    {
        autoRotate = GetComponent<Gameplay_Attribute_AutoRotate>();
        autoRotate.SetEnable(false);
    }

    private void OnEnable()
    {
        PlayAnim_Idle();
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
        anim.SetTrigger("shoot");
        yield return null;
        // After one frame, the current state's length minus that frame is scaled by timing. A 1 s
        // state, a 0.02 s frame and timing 0.5 wait 0.49 s before the ball rolls.
        float t = anim.GetCurrentAnimatorStateInfo(0).length - Time.deltaTime;
        yield return new WaitForSeconds(t * timing);
    }
}
