/*
 * A ball crossing this line is removed and EndRound is called with false and no delay. The wait
 * count then drops by one.
 */
using UnityEngine;

public class Gameplay_OutOfLine : MonoBehaviour, BallInteraction
{
    public bool CanInteract => true;

    public void Bounce(Gameplay_Ball ball)
    {
        var gameplay = FindObjectOfType<Gameplay>();
        gameplay.RemoveBall(ball);
        gameplay.EndRound(false, 0);
        gameplay.ModifyWaitBall(-1);
    }
}
