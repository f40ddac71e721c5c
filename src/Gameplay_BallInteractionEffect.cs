/*
 * When a ball hits this object, it spawns the effect named by customEffect at the first contact
 * point, provided a GameplayEffects exists in the scene.
 */
using UnityEngine;

public class Gameplay_BallInteractionEffect : MonoBehaviour
{
    public string customEffect;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Gameplay_Ball ball = collision.collider.GetComponent<Gameplay_Ball>();
        if (ball == null) return;

        GameplayEffects ef = FindObjectOfType<GameplayEffects>();

        if (ef == null) return;

        // A one-slot array makes GetContacts fill at most one contact; the returned count guards
        // against none.
        ContactPoint2D[] points = new ContactPoint2D[1];
        int c = collision.GetContacts(points);

        if (c > 0)
        {
            ef.SpawnEffect(customEffect, points[0].point);
        }
    }
}
