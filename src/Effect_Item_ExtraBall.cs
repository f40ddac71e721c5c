/*
 * Item effect that passes ball_amount to AddExtraBall on the scene's Gameplay object when applied.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/Effect/Elements/Extra Ball")]
public class Effect_Item_ExtraBall : EffectData
{
    public int ball_amount;

    public override void ApplyEffect()
    {
        Gameplay gp = FindObjectOfType<Gameplay>();
        gp.AddExtraBall(ball_amount);
    }
}
