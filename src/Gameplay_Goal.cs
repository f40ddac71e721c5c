using UnityEngine;

/// <summary>
/// Scoring ends the round as a success with no delay.
/// </summary>
public class Gameplay_Goal : MonoBehaviour, BallInteraction
{
    public bool CanInteract => true;

    public void Bounce(Gameplay_Ball ball)
    {
        var ga = FindObjectOfType<Gameplay>();
        ga.RemoveBall(ball);
        ga.ModifyWaitBall(-1);
        ga.EndRound(true, 0);
    }
}
