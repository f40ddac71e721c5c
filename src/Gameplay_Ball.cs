/*
 * Moves a physics ball and hands each contact to the first BallInteraction on the other collider
 * that accepts it. Roll sets the velocity and switches the collider off. FixedUpdate counts two
 * physics steps before switching it back on, and copies the velocity into vel on every step.
 * StopBall sets isBallStop, which makes both contact callbacks return early until StartBall or
 * Roll clears it. When the ball keeps hitting the same element, its velocity is turned slightly so
 * it can leave the loop.
 */
using DG.Tweening;
using UnityEngine;

public class Gameplay_Ball : Gameplay_Element
{
    public float ballSpeed;
    public float ballDamage;
    [SerializeField] private Rigidbody2D rigid2D;
    [SerializeField] private Collider2D col2D;
    [SerializeField] private GameplayOutRule rule;

    public SpriteRenderer sr;
    public int ballOrder;
    public Transform root;

    /// <summary>
    /// Local position restored by ResetBall after it reparents the ball to root.
    /// </summary>
    Vector3 originalPosition;
    /// <summary>
    /// Copy of the rigidbody velocity, refreshed on each FixedUpdate.
    /// </summary>
    public Vector2 vel;

    public bool isDefaultBall;

    private void OnDisable()
    {
        rigid2D.velocity = Vector2.zero;
        col2D.enabled = false;
    }

    bool ignorePhysic = false;
    int ignorePhysicStep = 0;

    /// <summary>
    /// The extra speed is added to ballSpeed. For example, ballSpeed 10 and speed 3 give a velocity
    /// of 13 times direction. StartBall enables the collider, and the lines after it disable it
    /// again, so the collider stays off until FixedUpdate has counted down ignorePhysicStep.
    /// </summary>
    public void Roll(Vector3 direction, float speed)
    {
        float rollSpeed = ballSpeed + speed;
        StartBall();
        rigid2D.velocity = direction * rollSpeed;
        ignorePhysic = true;
        col2D.enabled = false;
        ignorePhysicStep = 2;
        isBallStop = false;
    }

    public void Roll(Vector3 direction)
    {
        float rollSpeed = ballSpeed;
        StartBall();
        rigid2D.velocity = direction * rollSpeed;
        ignorePhysic = true;
        col2D.enabled = false;
        ignorePhysicStep = 2;
        isBallStop = false;
    }

    /// <summary>
    /// Adds changeSpd to the current speed and keeps the direction. If the result is zero or
    /// negative, the velocity is left as it was. For example, speed 4 with changeSpd -5 gives -1,
    /// so nothing changes.
    /// </summary>
    public void ChangeSpeed(float changeSpd)
	{
        Vector2 velocity = rigid2D.velocity;
        float mag = velocity.magnitude;
        float newMag = mag + changeSpd;
        if(newMag>0)
		{
            velocity = velocity.normalized * newMag;
            rigid2D.velocity = velocity;
        }
    }

    bool isBallStop = false;

    /// <summary>
    /// Besides halting physics, this resets the out rule and restores the sprite's sorting order to
    /// ballOrder.
    /// </summary>
    public void StopBall()
    {
        rigid2D.velocity = Vector3.zero;
        rigid2D.simulated = false;
        col2D.enabled = false;
        rule.ResetRule();
        sr.sortingOrder = ballOrder;
        isBallStop = true;
    }

    public void StartBall()
    {
        rigid2D.simulated = true;
        col2D.enabled = true;
        isBallStop = false;
    }

    public void ResetBall()
    {
        StopBall();
        transform.SetParent(root);
        transform.localPosition = originalPosition;
    }

    public void RelocateBallParent()
    {
        transform.SetParent(root);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (isBallStop) return;
        var interactions = collision.GetComponents<BallInteraction>();
        // Only the first interaction whose CanInteract is true receives Bounce.
        foreach(var i in interactions)
        {
            if (i.CanInteract)
            {
                i.Bounce(this);
                break;
            }
        }
     }

    int repeatHitCount = 0;
    int maxRepeatHits = 3;

    int lastHitElementId = 0;

    float lastTimeCollide = 0f;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (isBallStop) return;
        var interactions = collision.collider.GetComponents<BallInteraction>();
        foreach (var i in interactions)
        {
            if (i.CanInteract)
            {
                i.Bounce(this);
                break;
            }
        }
        rule.ResetIdleTimer();
        // Tracks repeat hits by instance id. A hit on a new element records it and sets the count
        // to 0. A later hit on the same element counts only if it comes more than 0.1 s after the
        // last counted one. The fourth hit (count 3) and each counted hit after it rotate the
        // velocity.
        Gameplay_Element e = collision.collider.GetComponent<Gameplay_Element>();
        if(e!=null)
		{
            int id = e.GetInstanceID();
            if(id==lastHitElementId)
			{
                if(Time.time>lastTimeCollide+0.1f)
				{
                    lastTimeCollide = Time.time;
                    repeatHitCount++;
                    if (repeatHitCount >= maxRepeatHits)
                    {
                        Vector2 vel = rigid2D.velocity;
                        Quaternion rot = Quaternion.identity;
                        // A ball with x below 0 turns -5 degrees and one with x at or above 0
                        // turns +5 degrees.
                        if (rigid2D.position.x < 0) rot = Quaternion.Euler(0, 0, -5);
                        else rot = Quaternion.Euler(0, 0, 5);

                        vel = rot * vel;
                        rigid2D.velocity = vel;
                    }
                }
            }
            else
			{
                lastHitElementId = id;
                repeatHitCount = 0;
			}
		}
    }

    private void FixedUpdate()
    {
        // With ignorePhysicStep at 2, the first step lowers it to 1 and the second lowers it to 0
        // and re-enables the collider.
        if (ignorePhysicStep > 0)
        {
            ignorePhysicStep--;
            if (ignorePhysicStep <= 0) col2D.enabled = true;
        }
        vel = rigid2D.velocity;
    }
}
