/*
 * Teammate that catches, holds and shoots the ball. Bounce takes the ball only when none is held,
 * parents it to ballAnchor, and announces the catch both to the scene's Gameplay and through the
 * static OnTeammateReceivedBall event. Every initialised teammate hears that event and compares
 * the id with its own. Shoot releases the ball, runs the ShootAction coroutine that subclasses can
 * override, and then rolls the ball along ballAnchor.up.
 */
using System.Collections;
using UnityEngine;

public class Gameplay_Teammate : Gameplay_Element, BallInteraction
{
    public static System.Action<int> OnTeammateReceivedBall;
    public Transform ballAnchor;
    [SerializeField] protected Animator anim;
    public int teammateId;
    protected Gameplay_Ball ball;
    public bool isEnable;
    public bool CanInteract => isEnable;

    protected override void OnInit()
    {
        base.OnInit();
        Vector3 pos = anim.transform.position;
        // z is set from y plus a random offset in [-0.25, 0.25], so y = 2 gives a z between 1.75
        // and 2.25.
        pos.z = pos.y;
        pos.z += Random.Range(-0.25f, 0.25f);
        anim.transform.position = pos;
        // Removing the handler before adding it keeps at most one registration for this instance
        // when OnInit runs again on a reused element.
        OnTeammateReceivedBall -= TeammateReceivedBall;
        OnTeammateReceivedBall += TeammateReceivedBall;
    }

    protected void TeammateReceivedBall(int teammateId)
    {
        OnReceiveBall(this.teammateId == teammateId);
    }

    protected virtual void OnReceiveBall(bool isMine)
    {

    }

    public virtual void Shoot()
    {
        // Shoot requires a held ball. The ball is passed to the coroutine before the field is
        // cleared, so the shot still rolls it.
        Deactive();
        ball.RelocateBallParent();
        StartCoroutine(ShootCour(ball));
        ball = null;
    }

    public void RemoveBallAndDeactive()
    {
        Deactive();
        if (ball != null)
        {
            ball.RelocateBallParent();
        }
        ball = null;
        
    }

    private IEnumerator ShootCour(Gameplay_Ball ball)
    {
        yield return ShootAction();
      
        ball.Roll(ballAnchor.up);
        SoundManager.Instance.PlaySFX_Shoot();
        SoundManager.Instance.PlaySFX_BallFly();
    }

    protected virtual IEnumerator ShootAction()
    {
        yield return null;
    }

    public virtual void Deactive()
    {
    }

    public virtual void Active()
    {
    }

    public bool HasBall()
    {
        return ball != null;
    }

    public void ClearBall()
    {
        if (ball != null)
        {
            ball = null;
        }
    }

    public virtual void Bounce(Gameplay_Ball ball)
    {
        // A teammate already holding a ball ignores further hits.
        if (!HasBall())
        {
            ball.StopBall();
            ball.transform.SetParent(ballAnchor);
            ball.transform.localPosition = Vector3.zero;
            Active();
            this.ball = ball;
            OnBounceBall();
            Gameplay gameplay = FindObjectOfType<Gameplay>();
            if (gameplay != null)
            {
                gameplay.TeammateReceiveBall(teammateId);
            }
            if (OnTeammateReceivedBall != null)
            {
                OnTeammateReceivedBall(teammateId);
            }
            SoundManager.Instance.PlaySFXCustom("tieng_nhan_bong");
        }
    }

    protected virtual void OnBounceBall()
    {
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
