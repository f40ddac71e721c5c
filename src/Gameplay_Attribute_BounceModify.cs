/*
 * Adds bounceModify to a colliding ball's speed while keeping its direction, caps the result at 8,
 * and then fires OnCollideWithBall.
 */
using System;
using UnityEngine;

public class Gameplay_Attribute_BounceModify : Gameplay_Attribute
{
    public float bounceModify;
    public System.Action OnCollideWithBall;

    protected override void OnInit(MapData.PlaceObjectData.PropertyInfo info)
    {
        Property bounce = JsonUtility.FromJson<Property>(info.content);
        bounceModify = bounce.value;
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        Gameplay_Ball ball = collision.collider.GetComponent<Gameplay_Ball>();
        if (ball != null)
        {
            Vector2 vel = ball.GetComponent<Rigidbody2D>().velocity;
            float newMag = vel.magnitude + bounceModify;
            // For example, speed 7 with bounceModify 3 gives 10, which is clamped to 8; speed 2
            // with -5 gives -3, which becomes 1.
            if (newMag > 8)
            {
                newMag = 8;
            }
            if(newMag < 0)
            {
                newMag = 1;
            }

            vel = vel.normalized * newMag;

            collision.rigidbody.velocity = vel;
            OnCollideWithBall?.Invoke();
        }
    }
}
