using UnityEngine;

/// <summary>
/// Ball leaving the field ends the round as a failure at once.
/// </summary>
public class Gameplay_OutOfLine : MonoBehaviour, BallInteraction
{
    public bool CanInteract => true;

    public void Bounce(Gameplay_Ball ball)
    {
        var gm = FindObjectOfType<Gameplay>();
        gm.RemoveBall(ball);
        gm.EndRound(false, 0);
        gm.ModifyWaitBall(-1);
    }
}
