/*
 * A teammate that shows a target marker when it receives a ball and keeps moving the marker to a
 * randomly chosen teammate. Bounce turns to face the ball, and ReceiveBall hides it for 0.5 s,
 * anchors it and calls OnBounceBall. OnBounceBall starts the ChangeTarget loop. Shoot stops that
 * loop and runs Ball_Passing. Ball_Passing waits part of the shoot clip, moves and scales the ball
 * toward the selected teammate, and then calls that teammate's Bounce.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Gameplay_PassingTeammate : Gameplay_Teammate
{
    [SerializeField] Transform target;
    [SerializeField] float retargetTime;
    [SerializeField] float ballPassSpeed;
    Gameplay_Teammate selectedTeammate;
    [SerializeField] float timing;
    [SerializeField] Transform tf_receivePosition;

    Coroutine cour_changeTarget;
    List<Gameplay_Teammate> teammates = new List<Gameplay_Teammate>();

    /// <summary>
    /// Expects the ChangeTarget coroutine started by OnBounceBall to be running. The ball is passed
    /// to the coroutine as an argument, so clearing the field afterwards does not affect the pass.
    /// </summary>
    public override void Shoot()
    {
        StopCoroutine(cour_changeTarget);
        cour_changeTarget = null;
        
        StartCoroutine(Ball_Passing(ball, selectedTeammate));
        ball = null;
        Deactive();
    }

    IEnumerator Ball_Passing(Gameplay_Ball ball, Gameplay_Teammate targetTeammate)
	{
        anim.SetTrigger("shoot");

        // Raises the ball's sorting order for the flight, and the same amount is taken off after
        // landing.
        ball.sr.sortingOrder += 5;

        yield return null;
		float animTime = anim.GetCurrentAnimatorStateInfo(0).length - Time.deltaTime;
        float delay = animTime * timing;
        yield return new WaitForSeconds(delay);
        ball.RelocateBallParent();

        Vector3 fromPos = ball.transform.position;
        Vector3 toPos = targetTeammate.transform.position;
        Vector3 fromScale = ball.transform.localScale;
        Vector3 toScale = Vector3.one;
        Transform tf = ball.transform;

        SoundManager.Instance.PlaySFX_Shoot();
        SoundManager.Instance.PlaySFX_BallFly();

        // Flight time is distance over speed. For example, 6 units at speed 12 take 0.5 s, and
        // position and scale are interpolated by the fraction of that time elapsed.
        float travelTime = Vector3.Distance(fromPos, toPos) / ballPassSpeed;
        float timer = 0f;
        while (timer < travelTime)
		{
            float t = timer / travelTime;
            tf.localScale = Vector3.Lerp(fromScale, toScale, t);
            tf.position = Vector3.Lerp(fromPos, toPos, t);

            yield return null;
            timer += Time.deltaTime;
		}


        ball.sr.sortingOrder -= 5;
        // The receiving teammate takes over the ball through its own Bounce, and this marker is
        // hidden.
        targetTeammate.Bounce(ball);
        target.gameObject.SetActiveSelf(false);
    }

    IEnumerator ChangeTarget()
    {
        Gameplay gameplay = FindObjectOfType<Gameplay>();

        while (true)
        {
            // Refills the list each round and drops every enabled passing teammate, including this
            // one while it is enabled. Other teammates and disabled passing teammates stay as
            // candidates.
            gameplay.GetAllTeammates(teammates);

            for (int i = 0; i < teammates.Count; i++)
			{
                if(teammates[i] is Gameplay_PassingTeammate)
				{
                    if(teammates[i].isEnable)
					{
                        teammates.RemoveAt(i);
                        i--;
					}
				}
			}

            // With more than one candidate the current target is excluded so the marker changes;
            // with one, that one is the target.
            if (teammates.Count > 1)
                teammates.Remove(selectedTeammate);
            if (teammates.Count > 0)
                selectedTeammate = teammates[Random.Range(0, teammates.Count)];
            target.position = selectedTeammate.transform.position;
            yield return new WaitForSeconds(retargetTime);
        }
    }

    public override void Deactive()
    {
        anim.SetTrigger("idle");
    }

    protected override void OnInit()
    {
		base.OnInit();
        // Teammates on the left half of the world (x below 0) are mirrored horizontally.
        if (transform.position.x < 0) transform.localScale = new Vector3(-1, 1, 1);
        else transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// The receiver does nothing. Any other teammate plays noball with a 1 in 3 chance, since
    /// Random.Range(0,3) returns 0, 1 or 2, and plays idle otherwise.
    /// </summary>
    protected override void OnReceiveBall(bool isMine)
	{
        if(isMine)
		{
		}
		else
		{
            if(Random.Range(0,3)==0)
            anim.SetTrigger("noball");
            else anim.SetTrigger("idle");
        }
	}

    /// <summary>
    /// Ignored while this teammate already holds a ball. A ball to its right flips the x scale to
    /// -1, so it turns to face the ball.
    /// </summary>
    public override void Bounce(Gameplay_Ball ball)
    {
        if (!HasBall())
        {
            if ((ball.transform.position - transform.position).x > 0)
                transform.localScale = new Vector3(-1, 1, 1);
            else transform.localScale = new Vector3(1, 1, 1);

            StartCoroutine(ReceiveBall(ball));
            
            // This event fires right away, before ReceiveBall finishes its 0.5 s wait.
            OnTeammateReceivedBall?.Invoke(teammateId);
        }
    }

    /// <summary>
    /// Stops the ball's physics and hides the ball during the receive animation. The ball then
    /// reappears on ballAnchor, and the teammate becomes active and holds it.
    /// </summary>
    IEnumerator ReceiveBall(Gameplay_Ball ball)
    {
        ball.StopBall();
        ball.sr.sortingOrder += 5;
        Vector3 receivePosition = tf_receivePosition.position;
        Vector3 pos = ball.transform.position;
        anim.SetTrigger("receive_ball");
        ball.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        ball.gameObject.SetActive(true);
        ball.transform.SetParent(ballAnchor);
        ball.transform.localPosition = Vector3.zero;
        Active();
        this.ball = ball;
        OnBounceBall();
        var gp = FindObjectOfType<Gameplay>();
        if(gp!=null)
		{
            gp.TeammateReceiveBall(teammateId);
		}
        SoundManager.Instance.PlaySFXCustom("tieng_nhan_bong");
    }

    protected override void OnBounceBall()
    {
        target.gameObject.SetActiveSelf(true);
        cour_changeTarget = StartCoroutine(ChangeTarget());
    }

    protected override IEnumerator ShootAction()
	{
        return base.ShootAction();
    }

	/// <summary>
	/// Hides the target marker whenever this object is disabled.
	/// </summary>
	private void OnDisable()
	{
        target.gameObject.SetActiveSelf(false);
	}
}
