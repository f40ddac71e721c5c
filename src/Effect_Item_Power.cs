/*
 * Item effect that powers up the scene's first ball for turnAffect turns. ApplyEffect attaches the
 * prefab to the ball and sets the power speed and damage. Each begin-turn event counts down, and
 * at zero RemoveEffect restores the normal values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/Effect/Elements/Power")]
public class Effect_Item_Power : EffectData
{
    public GameObject prefab;
    public int turnAffect;

    int currentTurn;

    public float normalSpeed, normalDamage, powerSpeed, powerDamage;

    public override void ApplyEffect()
    {
        Gameplay gp = FindObjectOfType<Gameplay>();
        // Unsubscribing first keeps a repeated ApplyEffect from registering the countdown twice.
        gp.EvtBeginTurn -= Gameplay_EvtBeginTurn;
        gp.EvtBeginTurn += Gameplay_EvtBeginTurn;
        currentTurn = turnAffect;
        Gameplay_Ball ball = gp.FirstBall;
        GameObject powerEffect = Instantiate(prefab);
        // Parenting it at the ball's local origin makes it follow the ball, and RemoveEffect later
        // finds it as the ball's first child.
        powerEffect.transform.SetParent(ball.transform);
        powerEffect.transform.localPosition = Vector3.zero;
        ball.ballSpeed = powerSpeed;
        ball.ballDamage = powerDamage;
    }

    public override void RemoveEffect()
    {
        Gameplay gp = FindObjectOfType<Gameplay>();
        Gameplay_Ball ball = gp.FirstBall;
        // Child 0 is taken to be the attached power prefab.
        if(ball.transform.childCount > 0)
        {
            Destroy(ball.transform.GetChild(0).gameObject);
        }
        
        gp.EvtBeginTurn -= Gameplay_EvtBeginTurn;
        ball.ballSpeed = normalSpeed;
        ball.ballDamage = normalDamage;
    }

    void Gameplay_EvtBeginTurn()
    {
        currentTurn--;
        if (currentTurn <= 0)
        {
            RemoveEffect();

        }
    }

    public override IEnumerator EffectRoutine()
    {
        yield return base.EffectRoutine();
    }
}
