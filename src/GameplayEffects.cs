/*
 * Keeps a pool of effect objects for each template id, so a spawn reuses an inactive instance
 * before it creates a new one. SpawnEffect finds the template by id and picks or creates an
 * instance. It then passes the position to the instance's GameplayEffectBase. ClearEffects
 * deactivates every pooled object, which frees them all for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameplayEffects : MonoBehaviour
{
    [System.Serializable]
    public class EffectTemplate
	{
        public string id;
        public GameObject obj;
	}

    /// <summary>
    /// Maps a template id to every instance ever created for it, whether active or not.
    /// </summary>
    private Dictionary<string, List<GameObject>> effects = new Dictionary<string, List<GameObject>>();

	public void ClearEffects()
	{
        foreach(var pair in effects)
		{
            for(int i = 0; i < pair.Value.Count; i++)
			{
                pair.Value[i].SetActiveSelf(false);
			}
		}
	}

    public void SpawnEffect(string id, Vector3 position)
    {
        EffectTemplate template = GetTemplate(id);
        if (template == null)
        {
            Debug.Log("No template");
            return;
        }
        if (!effects.ContainsKey(id)) effects.Add(id, new List<GameObject>());
        List<GameObject> listObjs = effects[id];
        for(int i = 0; i < listObjs.Count; i++)
		{
            // An inactive instance counts as free, and the first one found is reused.
            if(!listObjs[i].activeSelf)
			{
                listObjs[i].GetComponent<GameplayEffectBase>().Spawn(position);
                return;
			}
		}
        GameObject g = Instantiate(template.obj);
        listObjs.Add(g);
        g.GetComponent<GameplayEffectBase>().Spawn(position);
    }

    public EffectTemplate[] templates;

    EffectTemplate GetTemplate(string id)
    {
        for (int i = 0; i < templates.Length; i++)
        {
            if (templates[i].id.Equals(id)) return templates[i];
        }
        return null;
    }
}
