/*
 * A power-up that hides itself when a ball enters its trigger and later fires a second ball from
 * its own position. Before the wait it calls ModifyWaitBall(1) and holds the new ball stopped.
 * After the delay from the DelayTime attribute, it starts that ball with the triggering ball's
 * velocity as it was at pickup. The item then deactivates itself.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class Gameplay_BallPlus : Gameplay_ItemEffect
{
    SpriteRenderer sr;
    Collider2D col;
    Gameplay_Attribute_DelayTime delayTime;

    private void Awake()
    {
        delayTime = GetComponent<Gameplay_Attribute_DelayTime>();
        sr = GetComponent<SpriteRenderer>();
        col = GetComponent<Collider2D>();
    }

    protected override void OnCollideWithBall(Gameplay_Ball ball)
    {
        sr.enabled = false;
        col.enabled = false;
        StartCoroutine(WaitAndFireBall(ball));
    }

    IEnumerator WaitAndFireBall(Gameplay_Ball ball)
    {
        FindObjectOfType<Gameplay>().ModifyWaitBall(1);
        Gameplay_Ball anotherBall = FindObjectOfType<GameField>().CreateInstance<Gameplay_Ball>("ball");
        anotherBall.transform.SetParent(anotherBall.root);
        anotherBall.transform.position = transform.position;
        anotherBall.transform.rotation = ball.transform.rotation;
        // The velocity is read before the delay, so later changes to the original ball do not
        // affect the new one.
        var vel = ball.GetComponent<Rigidbody2D>().velocity;
        anotherBall.isDefaultBall = false;
        anotherBall.StopBall();
        float delay = delayTime.delayTime;
        yield return new WaitForSeconds(delay);
        anotherBall.StartBall();
        anotherBall.GetComponent<Rigidbody2D>().velocity = vel;
        gameObject.SetActive(false);
        // Renderer and collider are turned back on after deactivation, so the item is whole if it
        // is activated again.
        sr.enabled = true;
        col.enabled = true;
    }
}
