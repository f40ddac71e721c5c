/*
 * Any ball touching this element plays a sound and an explosion effect at the ball. The ball is
 * then removed, the wait count drops by one, and EndRound is called with false and a 0.5 delay.
 */
using UnityEngine;

public class Gameplay_Electric : Gameplay_Element, BallInteraction
{
    public bool CanInteract => true;

    public void Bounce(Gameplay_Ball ball)
    {
        SoundManager.Instance.PlaySFXCustom("tieng_dien_giat");
        FindObjectOfType<GameplayEffects>().SpawnEffect("ball_elec_explode", ball.transform.position);
        var gameplay = FindObjectOfType<Gameplay>();
        gameplay.ModifyWaitBall(-1);
        gameplay.RemoveBall(ball);
        gameplay.EndRound(false, 0.5f);
    }
}
