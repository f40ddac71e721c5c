/*
 * A base for items that react to balls. When a collider carrying Gameplay_Ball enters the trigger,
 * OnCollideWithBall runs, and it does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class Gameplay_ItemEffect : Gameplay_Element
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Gameplay_Ball b = collision.GetComponent<Gameplay_Ball>();
        if(b!=null)
        {
            OnCollideWithBall(b);
        }
    }

    protected virtual void OnCollideWithBall(Gameplay_Ball b)
    {

    }
}
