/*
 * Moves an effect object to a position and activates it; the particle subclass replays its
 * particles and turns the object off again after lifeTime seconds, so the same object can be
 * spawned again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameplayEffectBase : MonoBehaviour
{
    public void Spawn(Vector3 position)
    {
        transform.position = position;
        this.gameObject.SetActive(true);
        OnSpawn();
    }

    protected virtual void OnSpawn()
    {
    }
}

public class GameplayEffectParticle : GameplayEffectBase
{
    [SerializeField]
    private ParticleSystem particle;
    [SerializeField]
    private float lifeTime;

    protected override void OnSpawn()
    {
        StartCoroutine(WaitToDie(lifeTime));
    }
    private IEnumerator WaitToDie(float time)
    {
        // Clearing drops particles left over from an earlier spawn before replaying.
        particle.Clear();
        particle.Play();
        yield return new WaitForSeconds(time);
        this.gameObject.SetActive(false);
    }
}
