/*
 * Item effect that turns the goalkeeper into a sheep for turnAffect turns. ApplyEffect plays the
 * sound, starts the countdown and transforms the keeper. When the countdown ends, OnTurn calls
 * RemoveEffect, which turns the keeper back and unsubscribes.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/Effect/Elements/Sheep")]
public class Effect_Item_Sheep : EffectData
{
    public int turnAffect;

    int currentTurnCount;

    public override void ApplyEffect()
    {
        SoundManager.Instance.PlaySFX_HoaSheep();
        Gameplay gp = FindObjectOfType<Gameplay>();
        gp.EvtBeginTurn -= OnTurn;
        gp.EvtBeginTurn += OnTurn;
        currentTurnCount = turnAffect;
        Gameplay_GoalKeeper gk = FindObjectOfType<Gameplay_GoalKeeper>();
        if (gk != null)
        {
            gk.TurnToSheep();
        }
    }

    public override void RemoveEffect()
    {
        Gameplay gp = FindObjectOfType<Gameplay>();
        gp.EvtBeginTurn -= OnTurn;
        Gameplay_GoalKeeper gk = FindObjectOfType<Gameplay_GoalKeeper>();
        if (gk != null)
        {
            gk.TurnToNormal();
        }
    }

    void OnTurn()
    {
        // With turnAffect 2, the second begin-turn event reaches 0 and ends the effect.
        currentTurnCount--;
        if (currentTurnCount <= 0)
        {
            RemoveEffect();
        }
    }
}
