/*
 * An enemy whose mover runs only while idle. The happy and sad animations stop it, and idle starts
 * it again. Bounce just plays the base hit trigger.
 */
using UnityEngine;

public class Gameplay_MovingEnemy : Gameplay_Enemy 
{
    [SerializeField] Gameplay_Attribute_Move mover;

    public override void Bounce(Gameplay_Ball ball)
    {
        base.Bounce(ball);
    }

    public override void PlayAnim_Happy()
    {
        base.PlayAnim_Happy();
        mover.SetEnable(false);
    }

    public override void PlayAnim_Idle()
    {
        base.PlayAnim_Idle();
        mover.SetEnable(true);
    }

    public override void PlayAnim_Sad()
    {
        base.PlayAnim_Sad();
        mover.SetEnable(false);
    }
}
