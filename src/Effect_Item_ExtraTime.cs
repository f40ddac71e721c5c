/*
 * Item effect that passes extraTime to AddExtraTime on the scene's Gameplay object when applied.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Datas/Effect/Elements/Extra Time")]
public class Effect_Item_ExtraTime : EffectData
{
    public int extraTime;
    public override void ApplyEffect()
    {
        Gameplay gp = FindObjectOfType<Gameplay>();
        gp.AddExtraTime(extraTime);
    }
}
