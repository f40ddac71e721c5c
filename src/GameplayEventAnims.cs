/*
 * Looks up a serialized event animation by its exact runtime type, so a subclass of T does not
 * match, and returns null when none is found.
 */
using UnityEngine;
using System;

public class GameplayEventAnims: MonoBehaviour{
    [SerializeField] private Gameplay_EventAnimBase[] events;

    public T GetEvents<T>() where T:Gameplay_EventAnimBase
    {
        for (int i = 0; i < events.Length; i++)
        {
            if(events[i].GetType().Equals(typeof(T)))
            {
                return events[i] as T;
            }
        }
        return null;
    }
}
