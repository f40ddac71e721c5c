using UnityEngine;

[CreateAssetMenu(menuName ="Datas/Match/Match Data Manager")]
public class MatchDataManager : DataManagerGeneric<MatchData>
{
    public MatchData GetNextMatch(MatchData md)
    {
        // Assumes match ids step in threes, so +3 is the same slot one step on; no bounds check.
        return datas[md.id + 3];
    }
}
