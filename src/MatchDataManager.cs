using UnityEngine;

[CreateAssetMenu(menuName ="Datas/Match/Match Data Manager")]
public class MatchDataManager : DataManagerGeneric<MatchData>
{
    public MatchData GetNextMatch(MatchData md)
    {
        // Assumes match ids step in threes, so +3 is the same slot one step on; past the end there is
        // no next match.
        return md.id + 3 < datas.Count ? datas[md.id + 3] : null;
    }
}
