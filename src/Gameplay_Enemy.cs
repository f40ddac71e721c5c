/*
 * A base enemy that accepts every ball and reacts only through animator triggers. Init sets the
 * animator's z to its y plus a random offset of up to 0.25 either way. Depth therefore follows
 * vertical position, with small offsets.
 */
using UnityEngine;

public class Gameplay_Enemy : Gameplay_Element, BallInteraction
{
    public bool CanInteract => true;

    [SerializeField] protected Animator anim;

	protected override void OnInit()
	{
		base.OnInit();
        Vector3 p = anim.transform.position;
        p.z = p.y;
        p.z += Random.Range(-0.25f, 0.25f);
        anim.transform.position = p;
	}

	private void OnEnable()
    {
        this.PlayAnim_Idle();
    }

    public virtual void Bounce(Gameplay_Ball ball)
    {
        anim.SetTrigger("hit");
    }

    public virtual void PlayAnim_Happy()
    {
        anim.SetTrigger("happy");
    }

    public virtual void PlayAnim_Sad()
    {
        anim.SetTrigger("sad");
    }

    public virtual void PlayAnim_Idle()
    {
        anim.SetTrigger("idle");
    }
}
