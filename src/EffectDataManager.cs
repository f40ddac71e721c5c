/*
 * Asset menu entry for the list of effect data assets.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/Game Effect/Effect DataManager")]
public class EffectDataManager : DataManagerGeneric<EffectData>
{
}
