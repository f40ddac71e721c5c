/*
 * Reads and updates the player's saved profile asset: match states and best scores, unlocking the
 * next matches, tutorials, rewards, items, timed energy refill, and the cooldowns for the rate
 * popup and free video. Matches are entries in asset.games, found by gameId with a linear search;
 * an id with no entry counts as LOCKED with score 0. Clearing a match parses its id as
 * chapter.level.difficulty to choose what to unlock next from DataCenter's league data. Timers are
 * stored as DateTime ticks, and a nextEnergyTime of 0 means no refill is running.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ProfileFunction : BaseFunctionalGeneric<Profile>
{
    /// <summary>
    /// Fills in defaults: a name when it is empty and, when no match is recorded, the first normal
    /// match of the first league as UNLOCKED.
    /// </summary>
    protected override void OnSetAsset()
    {
        if (string.IsNullOrEmpty(asset.name))
        {
            asset.name = "Superstar";
        }
        if (asset.games.Count <= 0)
        {
            LeagueDataManager leagueDataManager = DataCenter.Instance.LeagueDatas;

            Profile.LeagueGame firstGame = new Profile.LeagueGame();
            firstGame.gameId = leagueDataManager.Datas[0].normalMatches[0].codeId;
            Debug.LogError(firstGame.gameId);
            firstGame.state = MatchState.UNLOCKED;
            asset.games.Add(firstGame);
        }
    }

    public void SetFlag(string flagId)
    {
        asset.flag = flagId;
    }

    public void SetLang(string lang)
    {
        asset.lang = lang;
        LocalizationManager.Localization.SetCurrentLocale(lang);
    }

    /// <summary>
    /// A league counts as unlocked when its first normal match is in any state other than LOCKED,
    /// so a passed match also counts; an unknown id returns false.
    /// </summary>
    public bool HasUnlockLeague(string leagueId)
    {
        LeagueDataManager leagueDataManager = DataCenter.Instance.LeagueDatas;
        LeagueData leagueData = leagueDataManager.Get(leagueId);
        if (leagueData == null)
        {
            return false;
        }
        MatchData firstData = leagueData.normalMatches[0];
        return !GetMatchState(firstData.codeId).Equals(MatchState.LOCKED);
    }

    public MatchState GetMatchState(string gameId)
    {
        for (int i = 0; i < asset.games.Count; i++)
        {
            if (asset.games[i].gameId.Equals(gameId))
            {
                return asset.games[i].state;
            }
        }
        return MatchState.LOCKED;
    }

    /// <summary>
    /// Only updates an existing entry. The best score is kept, while the state is overwritten with
    /// whatever is passed in; an unknown gameId is ignored, not added.
    /// </summary>
    public void SetMatchState(string gameId, int score, MatchState state)
    {
        Profile.LeagueGame matchProfileData = null;
        for (int i = 0; i < asset.games.Count; i++)
        {
            if (asset.games[i].gameId.Equals(gameId))
            {
                matchProfileData = asset.games[i];
                break;
            }
        }
        if (matchProfileData != null)
        {
            if (score > matchProfileData.score)
            {
                matchProfileData.score = score;
            }
            matchProfileData.state = state;
        }
    }

    /// <summary>
    /// Same as SetMatchState, but it marks the match PASSED and then unlocks the next one; an
    /// unknown id does nothing.
    /// </summary>
    public void ClearMatch(string gameId, int score)
    {
        Profile.LeagueGame matchProfileData = null;
        for (int i = 0; i < asset.games.Count; i++)
        {
            if (asset.games[i].gameId.Equals(gameId))
            {
                matchProfileData = asset.games[i];
                break;
            }
        }
        if (matchProfileData != null)
        {
            if (score > matchProfileData.score)
            {
                matchProfileData.score = score;
            }
            matchProfileData.state = MatchState.PASSED;
            UnlockNextMatch(matchProfileData.gameId);
        }
    }

    /// <summary>
    /// Finds the chapter's league by its position (chap 1 is Datas[0]) and unlocks the next match
    /// of the same difficulty: 1 is normal, 2 hard and 3 insane. It stops if the chapter is past
    /// the list or the league's isUnlock is false.
    /// </summary>
    private void UnlockNextMatch(string gameId)
    {
        ParseMatchId(gameId, out int chap, out int level, out int difficulty);
        Debug.LogFormat("Unlock next match {0},{1},{2}", chap, level, difficulty);

        int chapIndex = chap - 1;
        int levelIndex = level - 1;

        LeagueDataManager leagueDataManager = DataCenter.Instance.LeagueDatas;
        LeagueData currentLeagueData = null;

        if (chapIndex >= leagueDataManager.Datas.Count)
        {
            Debug.Log("no chap avail?");
            return;
        }

        currentLeagueData = leagueDataManager.Datas[chapIndex];
        if (!currentLeagueData.isUnlock)
        {
            Debug.Log("chap is lock?");
            return;
        }

        switch (difficulty)
        {
            case 1:
                Debug.Log("this is normal map?");
                // Clearing the last normal match, for example level 10 of 10 (levelIndex 9 >= 9),
                // opens the first hard and first insane matches and, if HasNextLeague allows it,
                // the next league's first normal match.
                if (levelIndex >= currentLeagueData.normalMatches.Count - 1)
                {
                    Debug.Log("chap index is larger than normalMatches");
                    UnlockMatch(currentLeagueData.hardMatches[0].codeId);

                    UnlockMatch(currentLeagueData.insaneMatches[0].codeId);

                    if (leagueDataManager.HasNextLeague(currentLeagueData.id, true))
                    {
                        currentLeagueData = leagueDataManager.GetNextLeague(currentLeagueData.id);
                        UnlockMatch(currentLeagueData.normalMatches[0].codeId);

                    }
                }
                else
                {
                    Debug.Log("Unlock la");

                    UnlockMatch(currentLeagueData.normalMatches[levelIndex + 1].codeId);
                }
                break;
            case 2:
                Debug.Log("this is hard map?");
                // Clearing the last hard or insane match unlocks nothing further.
                if (levelIndex >= currentLeagueData.hardMatches.Count - 1)
                {
                    //complete hard;
                }
                else
                {
                    UnlockMatch(currentLeagueData.hardMatches[levelIndex + 1].codeId);
                }
                break;
            case 3:
                Debug.Log("this is insane map?");
                if (levelIndex >= currentLeagueData.insaneMatches.Count - 1)
                {
                    //complete insane;
                }
                else
                {
                    UnlockMatch(currentLeagueData.insaneMatches[levelIndex + 1].codeId);
                }
                break;
        }
    }

    /// <summary>
    /// Empty ids are ignored. An existing entry is raised from LOCKED to UNLOCKED, but a PASSED
    /// entry is left alone, and an id with no entry gets a new UNLOCKED entry.
    /// </summary>
    private void UnlockMatch(string gameId)
    {
        Debug.Log("Unlock next level " + gameId);
        if (string.IsNullOrEmpty(gameId))
        {
            return;
        }
        for (int i = 0; i < asset.games.Count; i++)
        {
            if (asset.games[i].gameId.Equals(gameId))
            {
                if (asset.games[i].state == MatchState.LOCKED)
                {
                    asset.games[i].state = MatchState.UNLOCKED;
                }
                return;
            }
        }
        Profile.LeagueGame unlockData = new Profile.LeagueGame();
        unlockData.gameId = gameId;
        unlockData.state = MatchState.UNLOCKED;
        asset.games.Add(unlockData);
    }

    /// <summary>
    /// Expects three dot-separated integers: "2.5.1" gives chapter 2, level 5 and difficulty 1.
    /// Other formats make int.Parse or the indexing throw.
    /// </summary>
    private void ParseMatchId(string matchId, out int chap, out int level, out int difficulty)
    {
        string[] splitData = matchId.Split('.');
        chap = int.Parse(splitData[0]);
        level = int.Parse(splitData[1]);
        difficulty = int.Parse(splitData[2]);
    }

    public int GetMatchScore(string gameId)
    {
        for (int i = 0; i < asset.games.Count; i++)
        {
            if (asset.games[i].gameId.Equals(gameId))
            {
                return asset.games[i].score;
            }
        }
        return 0;
    }

    /// <summary>
    /// Counts plays only for matches already in the list; unknown ids are not added.
    /// </summary>
    public void IncreasePlayTime(string gameId)
    {
        for (int i = 0; i < asset.games.Count; i++)
        {
            if (asset.games[i].gameId.Equals(gameId))
            {
                asset.games[i].playTime += 1;
                break;
            }
        }
    }
    /// <summary>
    /// Returns true unless an entry for the id has a positive playTime, so an unknown id also
    /// counts as a first play.
    /// </summary>
    public bool IsFirstTimePlayMatch(string gameId)
    {
        for (int i = 0; i < asset.games.Count; i++)
        {
            if (asset.games[i].gameId.Equals(gameId) && asset.games[i].playTime > 0)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Requires that the player has not rated, that SetUserPlayTime has run at least once, and that
    /// the current tick is past nextRatePopup.
    /// </summary>
    public bool CanShowRatePopup()
    {
        if (!asset.isRated && asset.openGameTime > 0)
        {
            if (System.DateTime.Now.Ticks > asset.nextRatePopup)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Accepting stops the popup for good; declining moves the next prompt RATE_REFRESH_TIME
    /// seconds ahead.
    /// </summary>
    public void UserRatePopup(bool isRated)
    {
        if (isRated)
        {
            asset.isRated = true;
        }
        else
        {
            asset.nextRatePopup = System.DateTime.Now.AddSeconds(ProfileConst.RATE_REFRESH_TIME).Ticks;
        }
    }

    public void SetUserPlayTime()
    {
        asset.openGameTime++;
    }

    public bool HasClearTutorial(string tutorialId)
    {
        if (asset.tutorials.Contains(tutorialId))
        {
            return true;
        }
        return false;
    }

    public bool CanShowTutorial(string tutorialId)
    {
        return !HasClearTutorial(tutorialId);
    }

    /// <summary>
    /// Grants the tutorial's rewards only on the first clear of an id, since later calls find the
    /// id already recorded.
    /// </summary>
    public void ClearTutorial(string id)
    {
        if (!asset.tutorials.Contains(id))
        {
            asset.tutorials.Add(id);
            TutorialData data = DataCenter.Instance.TutorialDatas.Get(id);
            for (int i = 0; i < data.rewards.Length; i++)
            {
                GetReward(data.rewards[i].id, data.rewards[i].value);
            }

        }
    }

    /// <summary>
    /// Matches "Gold" and "Energy" exactly and treats any id containing "it_" as an item; other ids
    /// are ignored. Energy added here has no cap.
    /// </summary>
    public void GetReward(string id, int value)
    {
        if (id.Equals("Gold"))
        {
            asset.gold += value;
        }
        else if (id.Equals("Energy"))
        {
            asset.energy += value;
        }
        else if (id.Contains("it_"))
        {
            //Insert into item
            ModifyItem(id, value);
        }
    }

    /// <summary>
    /// Energy stops at 0. The refill timer starts only when none is running, so spending again does
    /// not push back a refill that is already pending.
    /// </summary>
    public void ReduceEnergy(int energyAmount)
    {
        asset.energy -= energyAmount;
        asset.energy = asset.energy < 0 ? 0 : asset.energy;
        if (asset.nextEnergyTime == 0)
        {
            asset.nextEnergyTime = System.DateTime.Now.AddSeconds(ProfileConst.ENERGY_REFRESH_SEC).Ticks;
        }
    }

    /// <summary>
    /// Returns only cups earned since the last call. A league's cup is earned when the league is
    /// unlocked and its last normal match is PASSED. Ids already in asset.cupUnlocks are dropped
    /// from the result, and new ones are recorded so the next call skips them.
    /// </summary>
    public List<string> GetUnlockedCup()
    {
        List<string> cupUnlocks = new List<string>();
        LeagueDataManager leagueDataManager = DataCenter.Instance.LeagueDatas;
        for (int i = 0; i < leagueDataManager.Datas.Count; i++)
        {
            LeagueData data = leagueDataManager.Datas[i];
            if (data.isUnlock && GetMatchState(data.normalMatches[data.normalMatches.Count - 1].codeId).Equals(MatchState.PASSED))
            {
                cupUnlocks.Add(data.codeId);
            }
        }

        for (int i = 0; i < cupUnlocks.Count; i++)
        {
            if (asset.cupUnlocks.Contains(cupUnlocks[i]))
            {
                // Stepping i back after RemoveAt keeps the next element from being skipped.
                cupUnlocks.RemoveAt(i);
                i--;
            }
            else
            {
                asset.cupUnlocks.Add(cupUnlocks[i]);
            }
        }

        return cupUnlocks;
    }

    /// <summary>
    /// True when matchId is the last normal match of any unlocked league.
    /// </summary>
    public bool IsThisMatchEndOfLeague(string matchId)
    {
        Debug.Log("hi");
        LeagueDataManager leagueDataManager = DataCenter.Instance.LeagueDatas;
        for (int i = 0; i < leagueDataManager.Datas.Count; i++)
        {
            LeagueData data = leagueDataManager.Datas[i];
            if (data.isUnlock && data.normalMatches[data.normalMatches.Count - 1].codeId.Equals(matchId))
            {
                Debug.Log(data.codeId);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds the full amount whenever energy is below the cap, so it can end above MAX_ENERGY (4 of
    /// 5 plus 3 gives 7). Reaching the cap stops the refill timer.
    /// </summary>
    public void GainEnergy(int energyAmount)
    {
        if(asset.energy < ProfileConst.MAX_ENERGY)
        {
            asset.energy += energyAmount;
        }

        if(asset.energy>=ProfileConst.MAX_ENERGY)
        {
            asset.nextEnergyTime = 0;
        }
    }

    /// <summary>
    /// Energy already at or above the cap is left unchanged.
    /// </summary>
    public void FillEnergy()
    {
        if (asset.energy < ProfileConst.MAX_ENERGY)
        {
            asset.energy = ProfileConst.MAX_ENERGY;
            asset.nextEnergyTime = 0;
        }
    }

    public bool CanShowEnergyWaitPopup()
    {
        return asset.energy < ProfileConst.MAX_ENERGY;
    }

    public bool CanShowFreeVideo()
    {
        return System.DateTime.Now.Ticks > asset.nextFreeVideo;
    }

    /// <summary>
    /// The free video is available again two minutes after this call.
    /// </summary>
    public void SetNextFreeVideoCooldown()
    {
        asset.nextFreeVideo = System.DateTime.Now.AddMinutes(2).Ticks;
    }

    /// <summary>
    /// Remaining refill time in ticks (10,000 per millisecond). It is 0 when no timer runs, and
    /// negative once the time has passed but CheckEnergyTick has not yet run.
    /// </summary>
    public long GetRemainingEnergyTime()
    {
        return asset.nextEnergyTime == 0 ? 0 :( asset.nextEnergyTime - System.DateTime.Now.Ticks);
    }

    /// <summary>
    /// Catches up on refills missed while the game was away. Each whole ENERGY_REFRESH_SEC interval
    /// past nextEnergyTime adds one energy, and the timer advances from its previous value rather
    /// than from now. Returns whether any energy was added.
    /// </summary>
    public bool CheckEnergyTick()
    {
        if(asset.energy >= ProfileConst.MAX_ENERGY)
        {
            asset.nextEnergyTime = 0;
            return false;
        }
        else
        {
            //compare with current time
            long currentTimeTick = System.DateTime.Now.Ticks;

            bool isChange = false;

            // With a 300-second interval and nextEnergyTime 700 seconds ago, the loop adds energy
            // three times, moving the timer to 400 ago, then 100 ago, and finally 200 ahead,
            // unless the cap stops it first.
            while (currentTimeTick > asset.nextEnergyTime)
            {
                isChange = true;
                asset.energy++;
                if (asset.energy >= ProfileConst.MAX_ENERGY)
                {
                    asset.nextEnergyTime = 0;
                    break;
                }
                asset.nextEnergyTime = new System.DateTime(asset.nextEnergyTime).AddSeconds(ProfileConst.ENERGY_REFRESH_SEC).Ticks;
            }

            return isChange;
        }
    }

    /// <summary>
    /// Adds amount to the item's count and floors it at 0. A missing item is created with the
    /// amount, or with 0 when the amount is negative.
    /// </summary>
    public void ModifyItem(string id, int amount)
    {
        for (int i = 0; i < asset.items.Count; i++)
        {
            if (asset.items[i].id.Equals(id))
            {
                asset.items[i].value += amount;
                if (asset.items[i].value < 0)
                {
                    asset.items[i].value = 0;
                }
                return;
            }
        }
        asset.items.Add(new Profile.GameItem()
        {
            id = id,
            value = amount > 0 ? amount : 0
        });
    }



    /// <summary>
    /// Items and goldReward are paid only while the match is not yet PASSED; "Gold" entries in
    /// rewards are skipped. The state must be read before ClearMatch marks the match PASSED, and
    /// replays still update the best score.
    /// </summary>
    public void GetRewards(int score, MatchData matchData)
    {
        MatchState state = GetMatchState(matchData.codeId);
        Debug.Log(state);
        if (state != MatchState.PASSED)
        {
            for (int i = 0; i < matchData.rewards.Length; i++)
            {
                if (matchData.rewards[i].type.Equals("Gold"))
                {
                    continue;
                }
                string key = matchData.rewards[i].type;
                int value = matchData.rewards[i].value;
                ModifyItem(key, value);
            }
            asset.gold += matchData.goldReward;
        }
        ClearMatch(matchData.codeId, score);
        Profile.OnProfileChanged?.Invoke();
    }

    /// <summary>
    /// Replaces all recorded matches with UNLOCKED entries with score 10 for every match in each
    /// league, dropping earlier states, scores and play times.
    /// </summary>
    public void UnlockAllLevels()
    {
        LeagueDataManager leagueDataManager = DataCenter.Instance.LeagueDatas;
        asset.games.Clear();
        for (int i = 0; i < leagueDataManager.Datas.Count; i++)
        {
            LeagueData data = leagueDataManager.Datas[i];

            for (int j = 0; j < data.matches.Count; j++)
            {
                MatchData matchData = data.matches[j];
                Profile.LeagueGame matchOb = new Profile.LeagueGame();
                matchOb.gameId = matchData.codeId;
                matchOb.state = MatchState.UNLOCKED;
                matchOb.score = 10;
                asset.games.Add(matchOb);
            }
        }
        Debug.Log("Unlock secret");
    }

    /// <summary>
    /// Goes through UnlockMatch, so matches already passed keep their state.
    /// </summary>
    public void UnlockFirstAll10Levels()
    {
        LeagueDataManager leagueDataManager = DataCenter.Instance.LeagueDatas;
        LeagueData data = leagueDataManager.Datas[0];

        for (int i = 0; i < data.normalMatches.Count; i++)
        {
            UnlockMatch(data.normalMatches[i].codeId);
        }
    }
    /// <summary>
    /// Passes a negative amount, so the count stops at 0.
    /// </summary>
    public void RemoveItem(string itemId, int amount = 1)
    {
        ModifyItem(itemId, -amount);
    }

    public int GetItemCount(string itemId)
    {
        for (int i = 0; i < asset.items.Count; i++)
        {
            if (asset.items[i].id.Equals(itemId))
            {
                return asset.items[i].value;
            }
        }
        return 0;
    }

    protected override void OnPreDone()
    {
        Testing.SaveProfile();
    }


    /// <summary>
    /// Keeps the last normal match that is not LOCKED, with progress i*1.1/count. With 10 matches
    /// and the fifth the latest (i 4), progress is 0.44. If none is open, the result is an empty id
    /// with progress 0.
    /// </summary>
    public string GetLatestLeagueProgress(string leagueId, out float progress)
    {
        LeagueData leagueData = DataCenter.Instance.LeagueDatas.Get(leagueId);
        string matchId = string.Empty;
        progress = 0;
        for (int i = 0; i < leagueData.normalMatches.Count; i++)
        {
            if (GetMatchState(leagueData.normalMatches[i].codeId) != MatchState.LOCKED)
            {
                matchId = leagueData.normalMatches[i].codeId;
                progress = (i * 1.1f) / (leagueData.normalMatches.Count);
            }
        }

        return matchId;
    }

    /// <summary>
    /// Same scan over one difficulty list: here 1 picks hard, 2 insane and any other value normal.
    /// </summary>
    public string GetLatestLeagueProgress(string leagueId, int difficulty, out float progress)
    {
        LeagueData leagueData = DataCenter.Instance.LeagueDatas.Get(leagueId);
        string matchId = string.Empty;
        List<MatchData> matchDatas = null;
        progress = 0;
        switch (difficulty)
        {
            case 1:
                matchDatas = leagueData.hardMatches;
                break;
            case 2:
                matchDatas = leagueData.insaneMatches;
                break;
            default:
                matchDatas = leagueData.normalMatches;
                break;
        }
        for (int i = 0; i < matchDatas.Count; i++)
        {
            if (GetMatchState(matchDatas[i].codeId) != MatchState.LOCKED)
            {
                matchId = matchDatas[i].codeId;
                progress = (i * 1.1f) / (matchDatas.Count);
            }
        }
        return matchId;
    }

    /// <summary>
    /// Returns the last league, in Datas order, that has any normal match not LOCKED; the break
    /// only ends that league's scan. If no match is open, it falls back to the first league.
    /// </summary>
    public string GetLatestLeagueId()
    {
        string result = null;
        LeagueDataManager leagueDataManager = DataCenter.Instance.LeagueDatas;
        for (int i = 0; i < leagueDataManager.Datas.Count; i++)
        {
            LeagueData leagueData = leagueDataManager.Datas[i];
            for (int j = 0; j < leagueData.normalMatches.Count; j++)
            {
                if (GetMatchState(leagueData.normalMatches[j].codeId) != MatchState.LOCKED)
                {
                    result = leagueData.codeId;
                    break;
                }
            }
        }

        if (result == null)
        {
            result = leagueDataManager.Datas[0].codeId;
        }
        return result;
    }
}
