using System;
using System.Collections.Generic;

/// <summary>
/// The player's saved progress; ProfileSystem keeps it in PlayerPrefs as JSON, so the public
/// fields are the save format. Times are DateTime ticks, 0 when not set.
/// </summary>
[Serializable]
public class Profile
{
    /// <summary>
    /// Raised by whoever changes the profile in a way the open UI should show (gold, energy, name).
    /// </summary>
    public static Action OnProfileChanged;

    public string name;
    public string flag;
    /// <summary>
    /// Locale code; empty until the player has chosen a language.
    /// </summary>
    public string lang;
    public int gold;
    public int energy = ProfileConst.MAX_ENERGY;
    public List<LeagueGame> games = new List<LeagueGame>();
    public List<GameItem> items = new List<GameItem>();
    public List<string> tutorials = new List<string>();
    public List<string> cupUnlocks = new List<string>();
    public bool isRated;
    public int openGameTime;
    public long nextRatePopup;
    public long nextEnergyTime;
    public long nextFreeVideo;

    [Serializable]
    public class LeagueGame
    {
        public string gameId;
        public MatchState state;
        public int score;
        public int playTime;
    }

    [Serializable]
    public class GameItem
    {
        public string id;
        public int value;
    }
}
