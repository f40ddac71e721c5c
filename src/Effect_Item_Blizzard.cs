/*
 * Item effect that freezes the goalkeeper. EffectRoutine plays the sound, shows the blizzard
 * prefab for timeOut real-time seconds, then turns off the keeper's animation and movement.
 * ApplyEffect starts a turn countdown, and when it ends RemoveEffect turns both back on and
 * unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/Effect/Elements/Blizzard")]
public class Effect_Item_Blizzard : EffectData
{
    public GameObject prefab;
    public float timeOut; 
    public int turnCount;

    int currentTurn;
    
    public override void ApplyEffect()
    {
        Gameplay gp = FindObjectOfType<Gameplay>();
        // Removing the handler first keeps a repeated ApplyEffect from subscribing twice, which
        // would count each turn double.
        gp.EvtBeginTurn -= Gameplay_EvtBeginTurn;
        gp.EvtBeginTurn += Gameplay_EvtBeginTurn;
        currentTurn = turnCount;
    }

    public override void RemoveEffect()
    {
        Gameplay gp = FindObjectOfType<Gameplay>();
        Gameplay_GoalKeeper gk = FindObjectOfType<Gameplay_GoalKeeper>();
        if (gk != null)
        {
            gk.SetAnimEnable(true);
            gk.GetComponent<Gameplay_Attribute_Move>().enabled = true;
            Debug.Log("Remove effect");
        }
        gp.EvtBeginTurn -= Gameplay_EvtBeginTurn;
    }

    void Gameplay_EvtBeginTurn()
    {
        // With turnCount 3, the third begin-turn event brings the counter to 0 and lifts the
        // effect.
        currentTurn--;
        if(currentTurn <= 0)
        {
            RemoveEffect();
        }
    }

    public override IEnumerator EffectRoutine()
    {
        SoundManager.Instance.PlaySFX_Blizzard();
        var go = Instantiate(prefab);
        // This is a real-time wait, so Time.timeScale does not change how long the prefab stays.
        yield return new WaitForSecondsRealtime(timeOut);
        Destroy(go);
        Gameplay_GoalKeeper gk = FindObjectOfType<Gameplay_GoalKeeper>();
        if (gk != null)
        {
            gk.SetAnimEnable(false);
            gk.GetComponent<Gameplay_Attribute_Move>().enabled = false;
        }
    }
}
