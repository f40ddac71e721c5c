/*
 * Starting a game from a player profile loads two leagues and the tutorial match, and unlocks
 * match 1.1.1. It also records one game open and shows the main panel on "Village League".
 */
using UnityEngine;
using Xunit;

/// <summary>The start, from the bootstrap in the scene the player builds.</summary>
public class StartTests
{
    [Fact]
    public void StartSyncsTheDataAndOpensTheLatestLeague()
    {
        Fixture.Game(Fixture.Player());

        Assert.Equal(2, DataCenter.Instance.LeagueDatas.Datas.Count);
        Assert.NotNull(DataCenter.Instance.MatchDatas.Get("tutorial"));
        var pf = FunctionCenter.Get<ProfileFunction>();
        // ProfileFunction is given the live profile before its queries, and Done is called after
        // them.
        pf.Set(Testing.GetProfile());
        Assert.Equal(MatchState.UNLOCKED, pf.GetMatchState("1.1.1"));
        Assert.Equal(1, Testing.GetProfile().openGameTime);
        pf.Done();
        var main = UISystem.GetPanel<PanelMain>();
        Assert.True(main.gameObject.activeSelf);
        Assert.Equal("Village League", Fixture.Text(main, "text_leagueName"));
    }
}
