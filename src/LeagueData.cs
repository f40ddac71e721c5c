/*
 * League asset whose matches are split into normal, hard and insane lists, which GetMatches
 * selects as difficulty 0, 1 and 2. It also has a separate flat matches list, which MaxStar does
 * not count.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName ="Datas/League/League Data")]
public class LeagueData : Data
{
    public string leagueName;
    public string iconId;
    public string leagueIcon;
    public bool isUnlock;
    public List<MatchData> normalMatches, hardMatches, insaneMatches;
    public List<MatchData> matches;

    /// <summary>
    /// Gives a new instance empty lists rather than null ones.
    /// </summary>
    public LeagueData()
    {
        normalMatches = new List<MatchData>();
        hardMatches = new List<MatchData>();
        insaneMatches = new List<MatchData>();
        matches = new List<MatchData>();
    }

    public int MaxStar
    {
        get
        {
            int num = 0;
            // With 5 normal, 5 hard and 3 insane matches MaxStar is 13, and a null list counts as
            // 0.
            num += (normalMatches == null) ? 0 : normalMatches.Count;
            num += (hardMatches == null) ? 0 : hardMatches.Count;
            num += (insaneMatches == null) ? 0 : insaneMatches.Count;
            return num;
        }
    }

    public MatchData[] GetMatches(int difficulty)
    {
        switch (difficulty)
        {
            case 0:
                return normalMatches.ToArray();
            case 1:
                return hardMatches.ToArray();
            case 2:
                return insaneMatches.ToArray();
        }
        // Any difficulty outside 0 to 2 falls back to the normal matches, and every call returns a
        // new array copy.
        return normalMatches.ToArray();
    }

    public int GetMatchDifficulty(string matchId)
    {
        if (CheckContains(normalMatches, matchId))
        {
            return 0;
        }
        else if (CheckContains(hardMatches, matchId))
        {
            return 1;
        }
        else if (CheckContains(insaneMatches, matchId))
        {
            return 2;
        }
        // A match that is not found also yields 0, the same result as a normal match.
        return 0;
    }

    private bool CheckContains(List<MatchData> matches, string matchId)
    {
        for (int i = 0; i < matches.Count; i++)
        {
            if (matches[i].codeId.Equals(matchId))
            {
                return true;
            }
        }
        return false;
    }
}
