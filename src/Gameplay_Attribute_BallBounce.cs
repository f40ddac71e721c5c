/*
 * Gives a surface a minimum rebound speed. When a ball hits it, the ball keeps its direction but
 * is raised to bounceSpeed if it is slower, and then OnCollideWithBall fires.
 */
using UnityEngine;
using System;
public class Gameplay_Attribute_BallBounce : Gameplay_Attribute
{
    public float bounceSpeed;
    public System.Action OnCollideWithBall;

    protected override void OnInit(MapData.PlaceObjectData.PropertyInfo info)
    {
        Property bounce = JsonUtility.FromJson<Property>(info.content);
        bounceSpeed = bounce.value;
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        Gameplay_Ball ball = collision.collider.GetComponent<Gameplay_Ball>();
        if (ball != null)
        {
            Vector2 vel = ball.GetComponent<Rigidbody2D>().velocity;
            // Faster balls keep their speed. A stopped ball stays stopped, because normalizing a
            // zero vector gives zero.
            if (vel.magnitude < bounceSpeed)
            {
                vel = vel.normalized * bounceSpeed;
            }
            collision.rigidbody.velocity = vel;
            OnCollideWithBall?.Invoke();
        }
    }
}
