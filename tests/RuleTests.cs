/*
 * Loads the shipped data before each test and works on a fresh profile from Fixture.Profile,
 * calling the rule methods directly with no scene. Match ids read as league, match and tier, so
 * 1.2.1 is the second normal match of the first league, and every expected state, reward and next
 * id follows from that data.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the game rests on, on the shipped data: unlocks, rewards, energy, next-match
/// navigation and the map content lookups.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the data is loaded afresh every time.
    /// </summary>
    public RuleTests() => Fixture.Data();

    [Fact]
    public void ClearingAMatchUnlocksTheNextOfItsTier()
    {
        var pf = Fixture.Profile(out _);
        pf.ClearMatch("1.1.1", 3);
        Assert.Equal(MatchState.PASSED, pf.GetMatchState("1.1.1"));
        Assert.Equal(MatchState.UNLOCKED, pf.GetMatchState("1.2.1"));
        // The hard tier stays locked until the last normal match of the league is cleared.
        Assert.Equal(MatchState.LOCKED, pf.GetMatchState("1.1.2"));
    }

    [Fact]
    public void ClearingTheLastNormalMatchOpensHardInsaneAndTheNextLeague()
    {
        var pf = Fixture.Profile(out _);
        pf.ClearMatch("1.1.1", 1);
        pf.ClearMatch("1.2.1", 1);
        Assert.Equal(MatchState.UNLOCKED, pf.GetMatchState("1.1.2"));
        Assert.Equal(MatchState.UNLOCKED, pf.GetMatchState("1.1.3"));
        Assert.Equal(MatchState.UNLOCKED, pf.GetMatchState("2.1.1"));
        Assert.Equal("2", pf.GetLatestLeagueId());
    }

    [Fact]
    public void ClearMatchKeepsTheBestScore()
    {
        var pf = Fixture.Profile(out _);
        pf.ClearMatch("1.1.1", 3);
        // A later, lower score does not replace the stored 3.
        pf.ClearMatch("1.1.1", 1);
        Assert.Equal(3, pf.GetMatchScore("1.1.1"));
    }

    [Fact]
    public void RewardsArePaidOnTheFirstWinOnly()
    {
        var pf = Fixture.Profile(out var profile);
        pf.ClearMatch("1.1.1", 1);
        pf.ClearMatch("1.2.1", 1);
        var match = DataCenter.Instance.MatchDatas.Get("1.1.2");
        pf.GetRewards(2, match);
        // After two calls the gold and item totals add up to a single payment, and the match is
        // marked passed.
        pf.GetRewards(2, match);
        Assert.Equal(80, profile.gold);
        Assert.Equal(1, pf.GetItemCount("it_extra_ball"));
        Assert.Equal(MatchState.PASSED, pf.GetMatchState("1.1.2"));
    }

    [Fact]
    public void RewardIdsAreCaseSensitiveAndItemsNeverGoNegative()
    {
        var pf = Fixture.Profile(out var profile);
        // Only the lower-case id pays, so gold rises by 5, not 10.
        pf.GetReward("Gold", 5);
        pf.GetReward("gold", 5);
        pf.GetReward("it_torch", 1);
        // Removing 3 torches from 1 leaves 0.
        pf.RemoveItem("it_torch", 3);
        Assert.Equal(5, profile.gold);
        Assert.Equal(0, pf.GetItemCount("it_torch"));
    }

    [Fact]
    public void EnergyIsSpentFromZeroAndCappedOnGain()
    {
        var pf = Fixture.Profile(out var profile);
        pf.ReduceEnergy(1);
        Assert.Equal(9, profile.energy);
        Assert.NotEqual(0, profile.nextEnergyTime);
        // Gaining 5 from 9 reaches 14 and clears the refill timer, and a further gain of 1 leaves
        // 14.
        pf.GainEnergy(5);
        Assert.Equal(14, profile.energy);
        Assert.Equal(0, profile.nextEnergyTime);
        pf.GainEnergy(1);
        Assert.Equal(14, profile.energy);
        profile.energy = 0;
        // Spending at zero leaves the energy at 0.
        pf.ReduceEnergy(1);
        Assert.Equal(0, profile.energy);
    }

    [Fact]
    public void EnergyTickCatchesUpOnMissedRefillsAndStopsAtTheCap()
    {
        var pf = Fixture.Profile(out var profile);
        profile.energy = 5;
        // With the 15-minute refill step that ServicesTests reads back, a due time 40 minutes ago
        // covers refills at -40, -25 and -10, so 5 becomes 8 and the next due time lies ahead.
        profile.nextEnergyTime = DateTime.Now.AddMinutes(-40).Ticks;
        Assert.True(pf.CheckEnergyTick());
        Assert.Equal(8, profile.energy);
        Assert.True(profile.nextEnergyTime > DateTime.Now.Ticks);

        profile.energy = 9;
        profile.nextEnergyTime = DateTime.Now.AddHours(-5).Ticks;
        // Five hours of missed refills from 9 stop at 10 and clear the timer.
        pf.CheckEnergyTick();
        Assert.Equal(10, profile.energy);
        Assert.Equal(0, profile.nextEnergyTime);
    }

    [Theory]
    [InlineData("1.1.1", "1.2.1")]
    [InlineData("1.2.1", "2.1.1")]
    [InlineData("1.2.2", "1.1.3")]
    [InlineData("1.1.3", "1.2.3")]
    [InlineData("2.2.3", "2.2.3")]
    public void NextMatchFollowsTheTierThenTheNextLeague(string current, string next)
    {
        Assert.Equal(next, DataCenter.Instance.LeagueDatas.GetNextMatch(current));
    }

    [Fact]
    public void MapContentLookupsFindByIdAndAnswerEmptyForUnknown()
    {
        var wrapper = PopupSyncFile.mapContentWrapper;
        MapData map = wrapper.GetMapData("map_tutorial");
        Assert.Contains(map.objectDatas, o => o.id == "first_teammate");
        // An unknown id gives a null map and an empty content string.
        Assert.Null(wrapper.GetMapData("nope"));
        Assert.Equal(string.Empty, wrapper.GetMapContent("nope"));
    }
}
