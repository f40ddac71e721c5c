using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of several templates, each found by its id; instances live under root.
/// </summary>
[Serializable]
public class MultipleElementPool
{
    [Serializable]
    public class Template
    {
        public string id;
        public GameObject prefab;
    }

    [SerializeField] private Transform root;
    [SerializeField] private List<Template> templates = new List<Template>();

    [NonSerialized] private Dictionary<string, List<GameObject>> instances;

    public void Init()
    {
        instances = new Dictionary<string, List<GameObject>>();
        for (int i = 0; i < templates.Count; i++)
        {
            instances[templates[i].id] = new List<GameObject>();
        }
    }

    /// <summary>
    /// Deactivates every instance so the next GetInstance calls reuse them.
    /// </summary>
    public void ClearPool()
    {
        foreach (var list in instances.Values)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].SetActiveSelf(false);
            }
        }
    }

    /// <summary>
    /// Reuses an inactive instance of the id, or makes one from its template; null for an unknown
    /// id.
    /// </summary>
    public T GetInstance<T>(string id) where T : Component
    {
        List<GameObject> list;
        if (!instances.TryGetValue(id, out list))
        {
            return null;
        }

        GameObject instance = list.Find(x => !x.activeSelf);
        if (instance == null)
        {
            instance = UnityEngine.Object.Instantiate(templates.Find(x => x.id == id).prefab, root);
            list.Add(instance);
        }
        instance.SetActiveSelf(true);
        return instance.GetComponent<T>();
    }
}
