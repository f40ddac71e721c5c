using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of one template; instances live under root.
/// </summary>
[Serializable]
public class GenericPool<T> where T : Component
{
    [SerializeField] private T template;
    [SerializeField] private Transform root;

    [NonSerialized] private List<T> instances = new List<T>();

    /// <summary>
    /// Reuses an inactive instance or makes one from the template.
    /// </summary>
    public T GetInstance()
    {
        T instance = instances.Find(x => !x.gameObject.activeSelf);
        if (instance == null)
        {
            instance = UnityEngine.Object.Instantiate(template, root);
            instances.Add(instance);
        }
        instance.gameObject.SetActiveSelf(true);
        return instance;
    }

    /// <summary>
    /// Deactivates every instance.
    /// </summary>
    public void ClearPool()
    {
        for (int i = 0; i < instances.Count; i++)
        {
            instances[i].gameObject.SetActiveSelf(false);
        }
    }
}
