/*
 * Match asset holding the preview, opponent id, mode, base time, score and ball values, and a
 * reward list. goldReward adds up the gold in that list.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/Match/Match Data")]
public class MatchData : Data
{
    public Sprite preview;
    public string enemyId;

    public string matchName;

    public TextAsset matchInfo;
    public string matchContent;
    public GameplayMode mode;
    public int baseTimeLimit;
    public int baseScore;
    public int baseBall;
    public int rate;

    public string tutorialStep;

    public ItemReward[] rewards;
    public int goldReward
    {
        get
        {
            int gold = 0;
            for (int i = 0; i < rewards.Length; i++)
            {
                // The type comparison is exact and case-sensitive: rewards Gold 50, Gold 20 and
                // Gem 5 give 70.
                if (rewards[i].type.Equals("Gold"))
                {
                    gold += rewards[i].value;
                }
            }
            return gold;
        }
    }

    [System.Serializable]
    public class ItemReward
    {
        public string type;
        public int value;
    }
}
