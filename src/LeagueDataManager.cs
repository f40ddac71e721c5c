/*
 * League lookups and match progression. The next and previous helpers treat a league's id as its
 * position in datas. GetNextMatch parses a "chapter.level.difficulty" id and moves to the next
 * match in the same difficulty, from hard on to insane, or into the next unlocked league.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/League/League Data Manager")]
public class LeagueDataManager : DataManagerGeneric<LeagueData>
{
    public bool HasNextLeague(int id, bool checkUnlock = false)
    {
        // Only id 0 to Count-2 has a next league: with 5 leagues, id 3 gives true and id 4 gives
        // false. checkUnlock also requires that next league to be unlocked.
        if(id >= datas.Count - 1 || id < 0)
        {
            return false;
        }
        else if (checkUnlock)
        {
            return datas[id + 1].isUnlock;
        }
        else
        {
            return true;
        }
    }

    public bool HasPreviousLeague(int id, bool checkUnlock = false)
    {
        // Only id 1 to Count-1 has a previous league, so the first league never does.
        if(id >= datas.Count || id < 1)
        {
            return false;
        }
        else if (checkUnlock)
        {
            return datas[id - 1].isUnlock;
        }
        else
        {
            return true;
        }
    }

    public LeagueData GetLeague(int id)
    {
        return datas[id];
    }

    public LeagueData GetLeague(string id)
    {
        for (int i = 0; i < datas.Count; i++)
        {
            if (datas[i].codeId.Equals(id))
            {
                return datas[i];
            }
        }
        return null;
    }

    /// <summary>
    /// This does not check whether the next league is unlocked.
    /// </summary>
    public LeagueData GetNextLeague(int id)
    {
        if (HasNextLeague(id))
        {
            return datas[id+1];
        }
        return null;
    }

    /// <summary>
    /// Searches each league's flat matches list, not its difficulty lists.
    /// </summary>
    public LeagueData GetLeagueOfMatch(string id)
    {
        for (int i = 0; i < datas.Count; i++)
        {
            LeagueData ld = datas[i];
            for (int j = 0; j < ld.matches.Count; j++)
            {
                MatchData md = ld.matches[j];
                if (md.codeId.Equals(id))
                {
                    return ld;
                }
            }
        }
        return null;
    }

    public LeagueData GetPreviousLeague(int id)
    {
        if (HasPreviousLeague(id))
        {
            return datas[id - 1];
        }
        return null;
    }

    void ParseMatchId(string matchId, out int chap, out int level, out int difficulty)
    {
        // Expects three dot-separated integers: "2.4.1" gives chap 2, level 4, difficulty 1. Fewer
        // parts, or parts that are not numbers, throw.
        string[] splitId = matchId.Split('.');
        chap = int.Parse(splitId[0]);
        level = int.Parse(splitId[1]);
        difficulty = int.Parse(splitId[2]);
    }

    public string GetNextMatch(string current_match)
    {
        int chap, level, difficulty;
        ParseMatchId(current_match, out chap, out level, out difficulty);
        // Chapter and level are 1-based in the id and are shifted to list indices, so chap must be
        // at least 1. Difficulty stays 1-based (1 normal, 2 hard, 3 insane), unlike the 0-based
        // argument of GetMatches.
        int chapIndex = chap - 1;
        int levelIndex = level - 1;
        // Reads the shared DataCenter instance rather than this asset's own datas.
        LeagueDataManager ldm = DataCenter.Instance.LeagueDatas;
        LeagueData ld = null;
        // A chapter past the last league, or a locked league, returns the current match unchanged.
        if(chapIndex >= ldm.Datas.Count)
        {
            return current_match;
        }
        ld = ldm.Datas[chapIndex];
        if (!ld.isUnlock)
        {
            return current_match;
        }
        switch (difficulty)
        {
            case 1:
                // Example: "1.3.1" with 5 normal matches gives levelIndex 2 and returns
                // normalMatches[3]. After the last normal level it moves on only if the next
                // league is unlocked.
                if (levelIndex >= ld.normalMatches.Count - 1)
                {
                    // ld.id is used as a list index here, so a league's id must equal its position
                    // in the list.
                    if (ldm.HasNextLeague(ld.id, true))
                    {
                        ld = ldm.GetNextLeague(ld.id);
                        return ld.normalMatches[0].codeId;
                    }
                    else
                    {
                        return current_match;
                    }
                }
                else
                {
                    return ld.normalMatches[levelIndex + 1].codeId;
                }
            case 2:
                if (levelIndex >= ld.hardMatches.Count - 1)
                {
                    // Finishing the hard matches moves to the same league's first insane match.
                    return ld.insaneMatches[0].codeId;
                }
                else
                {
                    return ld.hardMatches[levelIndex + 1].codeId;
                }
            case 3:
                if (levelIndex >= ld.insaneMatches.Count - 1)
                {
                    if (ldm.HasNextLeague(ld.id, true))
                    {
                        ld = ldm.GetNextLeague(ld.id);
                        return ld.normalMatches[0].codeId;
                    }
                    else
                    {
                        return current_match;
                    }
                }
                else
                {
                    return ld.insaneMatches[levelIndex + 1].codeId;
                }
        }
        // Any other difficulty value returns null.
        return null;
    }

    public string Old_GetNextMatch(string current_match)
    {
        // Walks the flat matches lists and returns the next entry in the same league, otherwise
        // the first match of the next league. It returns null when the id is missing or is the
        // last match of the last league.
        string nextMatch = null;
        for (int i = 0; i < datas.Count; i++)
        {
            if(nextMatch != null)
            {
                break;
            }
            LeagueData ld = datas[i];
            for (int j = 0; j < ld.matches.Count; j++)
            {
                MatchData md = ld.matches[j];
                if (md.codeId.Equals(current_match))
                {
                    if (j < ld.matches.Count - 1)
                    {
                        nextMatch = ld.matches[j + 1].codeId;
                        break;
                    }
                    else
                    {
                        if(i < datas.Count - 1)
                        {
                            nextMatch = datas[i+1].matches[0].codeId;
                            break;
                        }
                    }
                }
            }
        }
        return nextMatch;
    }
}
