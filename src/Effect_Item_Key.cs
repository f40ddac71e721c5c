/*
 * Key item effect asset with no overrides, so only EffectData's base behaviour applies.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/Effect/Elements/Key")]
public class Effect_Item_Key : EffectData
{
}
