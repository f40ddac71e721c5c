/*
 * Item effect that plays the torch sound and shows the prefab for timeOut real-time seconds. It
 * then calls SetActiveSelf(false) on every object found with a Gameplay_Attribute_Life component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/Effect/Elements/Torch")]
public class Effect_Item_Torch : EffectData
{
    public GameObject prefab;
    public float timeOut;

    public override IEnumerator EffectRoutine()
    {
        SoundManager.Instance.PlaySFX_Torch();
        var go = Instantiate(prefab);
        yield return new WaitForSecondsRealtime(timeOut);
        Destroy(go);
        Gameplay_Attribute_Life[] lifes = FindObjectsOfType<Gameplay_Attribute_Life>();
        for (int i = 0; i < lifes.Length; i++)
        {
            lifes[i].gameObject.SetActiveSelf(false);
        }
    }
}
