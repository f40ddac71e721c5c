/*
 * Checks ads, analytics, login, messaging and the harness scenes mostly by capturing output with
 * Fixture.Log and matching tagged lines such as [ads] or [analytics], and by reading state from
 * service singletons. Offline points STUB_SERVER at a local port for one action so that network
 * calls fail, then clears it. StartFirstMatch walks the menus into the first match, and Harness
 * resets the fixture before loading a named scene. The last tests call helpers and data members
 * directly and pin their results with worked values.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Ads, analytics, login data, cloud messaging, the test harness scenes, the library
/// calls and the parts no code calls; then the rules they rest on.
/// </summary>
public class ServicesTests
{
    /// <summary>
    /// RemoveEmptyEntries drops the empty piece after a trailing newline, so the arrays compare
    /// with just the logged lines.
    /// </summary>
    static string[] Lines(string log) => log.Split('\n', StringSplitOptions.RemoveEmptyEntries);

    static void Offline(Action run)
    {
        // Requests to loopback port 1 are refused, as the offline server-request case expects.
        Environment.SetEnvironmentVariable("STUB_SERVER", "http://127.0.0.1:1");
        try { run(); }
        finally { Environment.SetEnvironmentVariable("STUB_SERVER", null); }
    }

    static void StartFirstMatch(Profile profile)
    {
        Fixture.Game(profile);
        UISystem.GetPanel<PanelMain>().PlayLastestProgress();
        Object.FindObjectOfType<PopupSelectLevel_MatchInfo>().Play();
        Object.FindObjectOfType<PopupPreviewMatch>().OnClick_Play();
        // Five seconds gives the match time to load before a test taps or reads the gameplay
        // panel.
        Program.Wait(5f);
    }

    static T Harness<T>(string scene) where T : Component
    {
        Fixture.Reset();
        Program.Load(scene);
        // Returns the first component of type T in the loaded scene, or null if there is none.
        return Object.FindObjectOfType<T>();
    }

    [Fact]
    public void MatchEndShowsTheInterstitialWhichPausesTime()
    {
        StartFirstMatch(Fixture.Player());
        var admob = ThirdPartySystem.Get<GoogleAdmob>();
        Assert.True(admob.IadsReady);
        string log = Fixture.Log(() =>
        {
            // Taps up to 15 times, 3 seconds apart, and stops early once the result popup exists.
            for (int i = 0; i < 15 && Object.FindObjectOfType<PopupMatchResult>() == null; i++) { Program.Run("tap"); Program.Wait(3f); }
        });

        Assert.NotNull(Object.FindObjectOfType<PopupMatchResult>());
        Assert.Contains("[ads] interstitial shown\n[ads] interstitial closed (game time scale while open: 0)", log);
        // The time scale is back at 1 once the ad has closed.
        Assert.Equal(1f, Time.timeScale);
        // The next one is asked for GA_reload (60) seconds after this one closed.
        bool readyAtClose = admob.IadsReady;
        Program.Wait(55f);
        // 55 seconds after closing no new interstitial is ready; at 61 one is, which pins the
        // reload delay between the two.
        Assert.Equal((false, false), (readyAtClose, admob.IadsReady));
        Program.Wait(6f);
        Assert.True(admob.IadsReady);
    }

    [Fact]
    public void BannerAndRewardedVideoUnityAdsFirst()
    {
        Fixture.Game(Fixture.Player());
        var admob = ThirdPartySystem.Get<GoogleAdmob>();
        bool? watched = null;
        string log = Fixture.Log(() =>
        {
            admob.ShowBanner();
            admob.HideBanner();
            ThirdPartySystem.Get<VideoAds>().WatchVideo(w => watched = w);
        });

        // The rewarded video goes to Unity Ads first, and the callback reports true for a finished
        // view.
        Assert.Equal(new[] { "[ads] banner shown", "[ads] banner hidden", "[unityads] video shown (rewardedVideo): finished" }, Lines(log));
        Assert.True(watched);
        Assert.True(admob.Video.IsLoaded());
    }

    [Fact]
    public void AnalyticsLogsScreensItemsResultsAndClicks()
    {
        var profile = Fixture.Player();
        // One extra ball in the profile so its gameplay button can be used.
        profile.items.Add(new Profile.GameItem { id = "it_extra_ball", value = 1 });
        string log = Fixture.Log(() =>
        {
            StartFirstMatch(profile);
            Object.FindObjectsOfType<PanelGameplay_ItemUI>().First(ui => ui.ItemData.codeId == "it_extra_ball").OnClick();
            // Quitting the match mid-play logs the result as undefined plus a quit graph entry.
            UISystem.GetPanel<PanelGameplay>().Quit();
            Program.Run("open PanelShop");
        });

        foreach (var line in new[] { "screen name=Gameplay_1.1.1", "use_item match=1.1.1 item=it_extra_ball",
            "game_result match=1.1.1 result=undefined", "game_graph match=1.1.1 key=quit value=1", "user_action screen=menu action=PanelShop" })
            Assert.Contains("[analytics] " + line, log);
    }

    [Fact]
    public void LoginLooksTheCountryUpAndKeepsItsData()
    {
        Offline(() => Assert.Contains("Country lookup failed", Fixture.Log(() => Fixture.Game(Fixture.Player()), "Country lookup failed")));
        // The failed lookup leaves the country code empty.
        Assert.Equal("", SingletonSystem<LoginSystem>.Instance.getCountryCode());
        Fixture.Relaunch();
        var login = SingletonSystem<LoginSystem>.Instance;
        // Polls in 0.1-second steps for up to 60 seconds until the online lookup stores a country
        // code.
        for (int i = 0; i < 600 && !login.login.HasCountryCode; i++) Program.Wait(0.1f);
        Assert.Equal("VN", login.getCountryCode());
        login.SaveId("id-2");
        login.SaveOldId("id-1");
        login.SaveLoginType("Guest");
        login.SaveAccountLogin(new AccountInfo { type = "Guest" });

        // Offline again, the relaunch logs no failed lookup, because the saved country code is
        // used.
        Offline(() => Assert.DoesNotContain("Country lookup failed", Fixture.Log(() => { Fixture.Relaunch(); Program.Wait(1f); })));
        login = SingletonSystem<LoginSystem>.Instance;
        Assert.Equal(new[] { "VN", "id-2", "id-1", "Guest" }, new[] { login.login._countrycode, login.getId(), login.getOldId(), login.GetLoginType() });
        login.LoadAccountInfo();
        // The saved guest account is not an old user, but a blank AccountInfo is.
        Assert.Equal((false, true), (login.isOldUser(login.AccountInfo), login.isOldUser(new AccountInfo())));
    }

    [Fact]
    public void CloudMessagingSubscribes()
    {
        string log = Fixture.Log(() => Fixture.Game(Fixture.Player()));
        // Both subscriptions are logged next to each other, token first.
        Assert.Contains("[messaging] TokenReceived subscribed\n[messaging] MessageReceived subscribed", log);
    }

    [Fact]
    public void TestPhysicsLandsTheShotOnceOrManyTimes()
    {
        var test = Harness<TestPhysics>("TestPhysics");
        // A second StartSimulation in the same run logs one landing, not two.
        string once = Fixture.Log(() => { test.StartSimulation(); test.StartSimulation(); Program.Wait(3f); });
        string many = Fixture.Log(() => { test.StartMassSimulation(); Program.Wait(8f); });

        const string landing = "(-2.549999, 0.416728, 0.000000)";
        Assert.Equal(new[] { landing }, Lines(once));
        // The mass run logs the same landing point three times.
        Assert.Equal(Enumerable.Repeat(landing, 3), Lines(many));
    }

    [Theory]
    [InlineData(false, "{\"id\":\"device0032323\"}")]
    [InlineData(true, "Connection refused")]
    public void TestServerRequestLogsReplyOrError(bool offline, string logged)
    {
        Action run = () => Assert.Contains(logged, Fixture.Log(() => Harness<TestServerRequest>("TestServerRequest"), logged));
        // The same harness scene logs the reply when online and the refused connection when
        // offline.
        if (offline) Offline(run); else run();
    }

    [Fact]
    public void TestUIFunctionButtons()
    {
        var test = Harness<TestUIFunction>("TestUIFunction");
        var result = Object.FindObjectOfType<PopupMatchResult>();
        test.Sync();
        Program.Wait(1f);
        // Sync loads the two leagues of the shipped data.
        Assert.Equal(2, PopupSyncFile.leagueDataManager.Datas.Count);

        test.ShowWin();
        Assert.Equal(new[] { "5-3", "+600", "Dwaft" }, new[] { "text_score", "text_goldEarn", "text_oppTeamName" }.Select(f => Fixture.Text(result, f)));
        test.ShowLose();
        // The loss screen swaps the score and hides the first win-only object.
        Assert.Equal(("3-5", false), (Fixture.Text(result, "text_score"), ((GameObject[])Fixture.Field(result, "objs_win"))[0].activeSelf));

        test.LoadShop();
        Assert.Contains("Free Gold", Object.FindObjectsOfType<PanelShop_ItemUI>().Select(ui => Fixture.Text(ui, "text_name")));
        test.LoadCustom();
        Assert.Equal("vn", ((Image)Fixture.Field(Object.FindObjectOfType<PanelCustom_FlagUI>(), "img_flag")).sprite.name);
        test.LoadPreviewMatch();
        Assert.Same(Camera.main, Object.FindObjectOfType<PopupPreviewMatch>().GetComponent<Canvas>().worldCamera);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void FpsAndBenchmark03()
    {
        Fixture.Reset();
        // Pausing before the scene loads makes the counter show Pause from the start.
        Time.timeScale = 0;
        Program.Load("FPS");
        var fps = Object.FindObjectOfType<FPS>();
        Assert.Equal("Pause", fps.text.text);
        Time.timeScale = 1;
        Program.Wait(1f);
        Assert.Equal("FPS :60", fps.text.text);
        Time.timeScale = 0;
        Program.Wait(1f);
        Assert.Equal("Pause", fps.text.text);
        // Restored so later tests do not start paused.
        Time.timeScale = 1;

        Harness<TMPro.Examples.Benchmark03>("Benchmark03");
        // The benchmark scene builds 12 TextMeshPro objects and 12 Arial TextMesh objects showing
        // @.
        Assert.Equal((12, 12), (Object.FindObjectsOfType<TMPro.TextMeshPro>().Length, Object.FindObjectsOfType<TextMesh>().Count(t => t.text == "@" && t.font.name == "Arial")));
    }

    [Fact]
    public void LibraryCalls()
    {
        Fixture.Data();
        Vector3 a = Vector3.zero, b = new Vector3(2, 4, 0), c = new Vector3(4, 0, 0), d = new Vector3(6, 4, 0);
        // Quadratic at t=0.5: 0.25a+0.5b+0.25c gives x=1+1=2, y=2; cubic: 0.375b+0.375c+0.125d
        // gives x=0.75+1.5+0.75=3, y=1.5+0.5=2; t=1.5 returns the end point, so t is clamped to 1.
        Assert.Equal(new[] { new Vector3(2, 2, 0), c, new Vector3(3, 2, 0), d },
            new[] { Bezier.GetPoint(a, b, c, 0.5f), Bezier.GetPoint(a, b, c, 1.5f), Bezier.GetPoint(a, b, c, d, 0.5f), Bezier.GetPoint(a, b, c, d, 1.5f) });

        var urls = new URLBuilder { _server = "http://s" };
        (URLBuilder.getUserPattern, URLBuilder.createUserPattern) = ("/users/{0}", "/users");
        Assert.Equal(new[] { "http://s/users/7", "http://s/users" }, new[] { urls.getUser("7"), urls.createUser() });
        (URLBuilder.getUserPattern, URLBuilder.createUserPattern) = ("", "");

        Assert.Same(FunctionCenter.Get<ProfileFunction>(), FunctionCenter.Get<ProfileFunction>());

        var leagues = DataCenter.Instance.LeagueDatas;
        // League 0 has next league 2 and no previous one; league 1 has previous league 1 and no
        // next one.
        Assert.Equal(new[] { "2", null, null, "1" }, new[] { leagues.GetNextLeague(0), leagues.GetNextLeague(1), leagues.GetPreviousLeague(0), leagues.GetPreviousLeague(1) }.Select(l => l?.codeId));
        leagues.Datas[1].isUnlock = false;
        // With the second league locked, the unlocked-only check answers false; index -1 has no
        // next league.
        Assert.Equal(new[] { true, false, false }, new[] { leagues.HasNextLeague(0), leagues.HasNextLeague(0, true), leagues.HasNextLeague(-1) });

        var group = new NotificationGroup { elements = new[] { 1, 2 }.Select(id => new NotificationGroup.Element { item = new NotificationItem { id = id } }).ToArray() };
        // Fifty draws from a two-element group return only ids 1 and 2, and both of them.
        Assert.Equal(new[] { 1, 2 }, Enumerable.Range(0, 50).Select(_ => group.GetItem().id).Distinct().Order());

        Assert.Equal(HideFlags.DontSave, ScriptableObjHelp.Create<LeagueDataManager>().hideFlags);
    }

    [Fact]
    public void UncalledDataCalls()
    {
        Fixture.Data();
        var (leagues, matches) = (DataCenter.Instance.LeagueDatas, DataCenter.Instance.MatchDatas);
        // The old lookup sends the last normal match to the first hard one and the last match of a
        // tier to the next league, and answers null at the end.
        Assert.Equal(new[] { "1.1.2", "2.1.1", null }, new[] { "1.2.1", "1.2.3", "2.2.3" }.Select(leagues.Old_GetNextMatch));
        // The match-data lookup keeps to the tier across leagues: 1.2.3 leads to 2.1.3.
        Assert.Equal(new[] { "1.2.1", "2.1.3" }, new[] { "1.1.1", "1.2.3" }.Select(id => matches.GetNextMatch(matches.Get(id)).codeId));
        Assert.Null(matches.GetNextMatch(matches.Get("2.2.3")));

        var pf = Fixture.Profile(out var profile);
        Assert.False(pf.HasUnlockLeague("2"));
        pf.UnlockFirstAll10Levels();
        Assert.Equal(MatchState.UNLOCKED, pf.GetMatchState("1.2.1"));
        pf.ClearMatch("1.1.1", 2);
        pf.ClearMatch("1.2.1", 1);
        Assert.Equal(new[] { "1" }, pf.GetUnlockedCup());
        // The unlocked cup is reported by the first call only; the second call returns an empty
        // list.
        Assert.Empty(pf.GetUnlockedCup());
        Assert.True(pf.HasUnlockLeague("2"));
        Assert.Equal(new[] { "cup_village", null }, new[] { "1", "9" }.Select(id => DataCenter.Instance.FlagDatas.GetLeagueCupSprite(id)?.name));

        pf.SetMatchState("1.1.1", 1, MatchState.UNLOCKED);
        pf.SetMatchState("9.9.9", 3, MatchState.PASSED);
        // Setting 1.1.1 back to unlocked with score 1 keeps the best score 2, and an id missing
        // from the profile stays locked.
        Assert.Equal((MatchState.UNLOCKED, 2, MatchState.LOCKED), (pf.GetMatchState("1.1.1"), pf.GetMatchScore("1.1.1"), pf.GetMatchState("9.9.9")));

        pf.UnlockAllLevels();
        Assert.Equal(12, profile.games.Count);
        // Unlocking all levels leaves the profile with 12 games, each unlocked with score 10.
        Assert.All(profile.games, g => Assert.Equal((MatchState.UNLOCKED, 10), (g.state, g.score)));

        Assert.Equal((0L, false), (pf.GetRemainingEnergyTime(), pf.CanShowEnergyWaitPopup()));
        pf.ReduceEnergy(1);
        // After one spend the wait popup may show, and the remaining time rounds up to 15 minutes.
        Assert.Equal((true, 15L), (pf.CanShowEnergyWaitPopup(), (long)Math.Ceiling(TimeSpan.FromTicks(pf.GetRemainingEnergyTime()).TotalMinutes)));
    }

    [Fact]
    public void UncalledGameplayParts()
    {
        Fixture.Game(Fixture.Player());
        var gameplay = Object.FindObjectOfType<Gameplay>();
        // Loading the map content of 1.1.2 into the field places teammates 1 and 2.
        gameplay.GetComponentInChildren<GameField>().FakeLoadMap(DataCenter.Instance.MatchDatas.Get("1.1.2").matchContent);
        Assert.Equal(new[] { 1, 2 }, Object.FindObjectsOfType<Gameplay_Teammate>().Select(t => t.teammateId).OrderBy(i => i));
        var keeper = Object.FindObjectOfType<Gameplay_GoalKeeper>();
        keeper.PlayAnim_Freeze();
        keeper.SetColor(new Color(1, 0, 0, 1), 0.5f);
        foreach (var anim in new[] { "normalAnim", "sheepAnim", "electricAnim" }.Select(f => (Animator)Fixture.Field(keeper, f)))
            Assert.Equal(("freeze", 0.5f), (anim.currentState, ((System.Collections.IDictionary)Fixture.Field(anim.GetComponent<MeshRenderer>().sharedMaterial, "values"))["_FillPhase"]));

        var resume = ((GameplayEventAnims)Fixture.Field(gameplay, "eventAnims")).GetEvents<Gameplay_EventAnim_Resume>();
        // Count(3) writes 3 into the resume animation's counter text.
        resume.Count(3);
        Assert.Equal("3", Fixture.Text(resume, "text_count"));
        var scorer = new GameObject("Scorer").AddComponent<Gameplay_MapScorer>();
        SceneKit.Fill(scorer);
        // A scorer built on a bare GameObject is filled by SceneKit before use, and SetBallScore
        // writes the number into text_ballScore.
        scorer.SetBallScore(2);
        Assert.Equal("2", scorer.text_ballScore.text);
    }
}
