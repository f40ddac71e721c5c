/*
 * Plays the sound named by customSound whenever an object with a Gameplay_Ball component hits this
 * object.
 */
using UnityEngine;

public class Gameplay_BallInteractionSound : MonoBehaviour
{
    public string customSound;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Gameplay_Ball ball = collision.collider.GetComponent<Gameplay_Ball>();
        if (ball == null) return;

        SoundManager.Instance.PlaySFXCustom(customSound);
    }
}
