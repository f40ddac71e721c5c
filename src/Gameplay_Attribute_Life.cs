/*
 * Gives an object hit points that balls wear down. OnInit loads max and current life from JSON,
 * and each Bounce subtracts the ball's damage, swaps the sprite by damage taken and reports the
 * remaining fraction or the destruction.
 */
using System;
using UnityEngine;

public class Gameplay_Attribute_Life : Gameplay_Attribute, BallInteraction
{
    public float maxLife;
    public float currentLife;
    public SpriteRenderer sr;
    public Sprite[] sprites;

    public System.Action OnLifeDestroy;
    public System.Action<float> OnLifeLeft;

    /// <summary>
    /// Set by OnInit and cleared on death.
    /// </summary>
    bool canInteract;
    public bool disableOnDie = true;

    public bool CanInteract { get { return canInteract; } }

    public void Bounce(Gameplay_Ball ball)
    {
        currentLife -= ball.ballDamage;
        UpdateVisual();
        if(currentLife <= 0)
        {
            if(disableOnDie)
            {
                this.gameObject.SetActive(false);
            }
            OnLifeDestroy?.Invoke();
            OnLifeLeft?.Invoke(0);
            canInteract = false;
        }
        else
        {
            OnLifeLeft?.Invoke(currentLife / maxLife);
        }
    }

    protected override void OnInit(MapData.PlaceObjectData.PropertyInfo info)
    {
        PropertyWrapper result = JsonUtility.FromJson<PropertyWrapper>(info.content);
        maxLife = result.GetProperty(GameAttributeKey.MAX_LIFE).value;
        currentLife = result.GetProperty(GameAttributeKey.CUR_LIFE).value;
        canInteract = true;
        UpdateVisual();
    }

    void UpdateVisual()
    {
        // The index grows with damage taken. With maxLife 3, 4 sprites and currentLife 1, (2*4/3)
        // truncates to 2. At zero life the index equals the length, so it is clamped to the last
        // sprite.
        int spriteIndex = (int)((maxLife - currentLife)*sprites.Length /maxLife);
        if(spriteIndex >= sprites.Length)
        {
            spriteIndex = sprites.Length - 1;
        }
        if(sr != null)
        {
            sr.sprite = sprites[spriteIndex];
        }
    }
}
