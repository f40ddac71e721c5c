/// <summary>
/// Something the ball can touch; Gameplay_Ball bounces on the first one that can interact.
/// </summary>
public interface BallInteraction
{
    bool CanInteract { get; }

    void Bounce(Gameplay_Ball ball);
}
