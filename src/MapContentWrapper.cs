/*
 * Stores map contents as id/content string pairs read from JSON, and returns either the raw string
 * or a parsed MapData for an id by scanning in order and stopping at the first match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MapContentWrapper
{
    [Serializable]
    public class Wrapper
    {
        public string id;
        public string content;
    }

    public string version;
    public List<Wrapper> datas;

    public MapContentWrapper() {
        datas = new List<Wrapper>();
    }

    /// <summary>
    /// Only the first matching entry is parsed; null is returned when no id matches.
    /// </summary>
    public MapData GetMapData(string id)
    {
        for (int i = 0; i < datas.Count; i++)
        {
            if (datas[i].id.Equals(id))
            {
                return JsonUtility.FromJson<MapData>(datas[i].content);
            }
        }
        return null;
    }
    /// <summary>
    /// Unlike GetMapData, a missing id yields string.Empty rather than null.
    /// </summary>
    public string GetMapContent(string id)
    {
        for(int i =0; i < datas.Count; i++)
        {
            if (datas[i].id.Equals(id))
            {
                return datas[i].content;
            }
        }
        return string.Empty;
    }
}
