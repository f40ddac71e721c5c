/*
 * Ends a shot when the ball sits still too long. ResetIdleTimer arms the clock, and FixedUpdate
 * adds physics time while the found ball's rigidbody is simulated and nearly still. Any movement,
 * a missing ball or a non-simulated body sets the count back to zero. Going past idleTimeOut fires
 * OnTimeOut and disarms the clock through ResetRule.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameplayOutRule : MonoBehaviour
{
    [SerializeField]
    private int bounceTimeToStartTimer;
    [SerializeField]
    private float idleTimeOut;
    [SerializeField]
    private float bounceTimeOut;

    [Header("Debugs")]
    [SerializeField]
    private float idleTimer;
    [SerializeField]
    private bool countIdleTime;
    [SerializeField]
    private float minVelocityCountAsIdle;

    public System.Action OnTimeOut;

    /// <summary>
    /// Same as StopIdleClock, but also re-enables the component.
    /// </summary>
    public void ResetRule()
    {
        idleTimer = 0;
        countIdleTime = false;

        enabled = true;
    }

    public void ResetIdleTimer()
    {
        idleTimer = 0;
        countIdleTime = true;
    }

    public void StopIdleClock()
    {
        idleTimer = 0;
        countIdleTime = false;
    }

    void FixedUpdate()
    {
        // count idle time of the balls. If the time reach the time out => OUT
        if (countIdleTime)
        {
            // FindObjectOfType returns one ball, so with several balls only that one is measured.
            Gameplay_Ball ball = FindObjectOfType<Gameplay_Ball>();
            if (ball != null)
            {
                Rigidbody2D rigid = ball.GetComponent<Rigidbody2D>();
                if (rigid.simulated)
                {
                    // Speeds under 0.05 count as still.
                    if (rigid.velocity.magnitude < 0.05f)
                    {
                        idleTimer += Time.fixedDeltaTime;
                    }
                    else
                    {
                        idleTimer = 0;
                    }
                }
                else
                {
                    idleTimer = 0;
                }
            }
            else
            {
                idleTimer = 0;
            }

            if (idleTimer > idleTimeOut)
            {
                // time out
                if (OnTimeOut != null)
                {
                    OnTimeOut();
                }

                // Disarms the clock after firing, so one arming gives at most one time-out.
                ResetRule();
            }
        }
    }
}
