/*
 * Flag sprite catalogue. League flags, enemy flags and league cups are found by linear search on
 * name or id. Premade flags are handed to a SpriteAtlasManager, which keeps sprites and their ids
 * in two parallel lists.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/Flag/Flag Data Manager")]
public class FlagDataManager : DataManager
{
    [SerializeField] private Sprite premadeFallback;
    [SerializeField] private List<Sprite> leagueFlags;
    [SerializeField] private SpriteAtlasManager premadeFlags;
    [SerializeField] private SpriteInfo[] enemyFlags;
    [SerializeField] private SpriteInfo[] leagueCups;

    public SpriteAtlasManager PremadeFlags
    {
        get
        {
            return premadeFlags;
        }
    }
    public List<Sprite> LeagueFlags
    {
        get
        {
            return leagueFlags;
        }
    }
    /// <summary>
    /// Matches the sprite's asset name exactly. With alwaysReturnValue the first league flag is the
    /// fallback, so the list must then hold at least one entry.
    /// </summary>
    public Sprite GetLeagueFlag(string id, bool alwaysReturnValue = false)
    {
        for (int i = 0; i < leagueFlags.Count ; i++)
        {
            if (leagueFlags[i].name.Equals(id))
            {
                return leagueFlags[i];
            }
        }
        if (alwaysReturnValue)
        {
            return leagueFlags[0];
        }
        return null;
    }
    public Sprite GetFlagSprite(string id, bool alwaysReturnValue = false)
    {
        return premadeFlags.GetSprite(id, alwaysReturnValue);
    }
    /// <summary>
    /// Same search over enemyFlags by id, again with the first entry as the fallback.
    /// </summary>
    public Sprite GetEnemyFlag(string id, bool alwaysReturnValue = false)
    {
        for (int i = 0; i < enemyFlags.Length; i++)
        {
            if (enemyFlags[i].id.Equals(id))
            {
                return enemyFlags[i].spr;
            }
        }
        if (alwaysReturnValue)
        {
            return enemyFlags[0].spr;
        }
        return null;
    }

    public int IndexOf(string id)
    {
        return premadeFlags.IndexOf(id);
    }

    public Sprite GetLeagueCupSprite(string id)
    {
        for (int i = 0; i < leagueCups.Length; i++)
        {
            if (id.Equals(leagueCups[i].id))
            {
                return leagueCups[i].spr;
            }
        }
        return null;
    }
}

/// <summary>
/// sprites[i] and ids[i] describe the same flag, so Populate must run again after sprites change to
/// keep the pairs aligned.
/// </summary>
[System.Serializable]
public class SpriteAtlasManager
{
    public List<Sprite> sprites;
    public List<string> ids;
    public Sprite fallback;

    public int Count
    {
        get
        {
            if(sprites == null)
            {
                return 0;
            }
            else
            {
                return sprites.Count;
            }
        }
    }

    public void Populate()
    {
        ids = new List<string>();
        for (int i = 0; i < sprites.Count; i++)
        {
            ids.Add("" + sprites[i].name);
        }
    }

    public Sprite GetSprite(string id, bool hasFallback)
    {
        // The query is lowercased, so only lowercase entries in ids can match: "BR" finds an id
        // stored as "br" but never one stored as "BR".
        if (!string.IsNullOrEmpty(id))
        {
            id = id.ToLower();
        }
        for (int i = 0; i < ids.Count; i++)
        {
            if (ids[i].Equals(id))
            {
                return sprites[i];
            }
        }
        if (hasFallback)
        {
            return fallback;
        }
        return null;
    }

    /// <summary>
    /// Unlike GetSprite, this compares the id as given, without lowercasing, and returns -1 when it
    /// is absent.
    /// </summary>
    public int IndexOf(string id)
    {
        return ids.IndexOf(id);
    }

    public string GetIdAt(int index)
    {
        return ids[index];
    }

    public Sprite GetSpriteAt(int index)
    {
        return sprites[index];
    }
}


[System.Serializable]
public class SpriteInfo
{
    public string id;
    public Sprite spr;
}
