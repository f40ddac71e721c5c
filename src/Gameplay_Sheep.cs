/*
 * Ball obstacle that, when hit, hides its sprite, disables its collider so it cannot be hit again,
 * and applies its effect string through the scene's Gameplay object. OnInit turns both back on.
 */
using UnityEngine;

public class Gameplay_Sheep : Gameplay_Element, BallInteraction
{
    private SpriteRenderer sr;
    private Collider2D col;
    public string effect;
    public bool CanInteract => true;

    private void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
        col = GetComponent<Collider2D>();
    }

    protected override void OnInit()
    {
        base.OnInit();
        sr.enabled = true;
        col.enabled = true;
    }

    public void Bounce(Gameplay_Ball ball)
    {
        sr.enabled = false;
        col.enabled = false;
        FindObjectOfType<Gameplay>().ApplyEffect(effect);
    }
}
