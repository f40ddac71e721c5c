/*
 * Any ball reaching the goal is removed, the wait count drops by one, and EndRound is called with
 * true and no delay.
 */
using UnityEngine;

public class Gameplay_Goal : MonoBehaviour, BallInteraction
{
    public bool CanInteract => true;

    public void Bounce(Gameplay_Ball ball)
    {
        var gameplay = FindObjectOfType<Gameplay>();
        gameplay.RemoveBall(ball);
        gameplay.ModifyWaitBall(-1);
        gameplay.EndRound(true, 0);
    }
}
