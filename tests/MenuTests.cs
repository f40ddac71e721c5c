/*
 * Drives the menus through the same methods their buttons call and checks what each panel and
 * popup then shows; the last test calls the profile's latest-progress lookup directly. Shared
 * helpers read a view's private fields by name through Fixture.Field and Fixture.Text, and find
 * live views with Object.FindObjectOfType, so a renamed field or a view left open changes what a
 * test sees. Most tests hand the profile built by Progress to Fixture.Game before opening
 * anything, so their expected tiers, scores and rewards follow from those five games.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The menus through the buttons' methods on the player's scene, then their rules.</summary>
public class MenuTests
{
    /// <summary>Village 1 and 2 won (3 and 2 goals): hard, insane and the City League open.</summary>
    static Profile Progress()
    {
        var p = Fixture.Player();
        p.flag = "fr";
        p.games.Add(new Profile.LeagueGame { gameId = "1.1.1", state = MatchState.PASSED, score = 3 });
        p.games.Add(new Profile.LeagueGame { gameId = "1.2.1", state = MatchState.PASSED, score = 2 });
        // Only the state is set on these three, so they count as open but not yet won, which is
        // what opens the hard and insane tiers and the City League in the asserts below.
        foreach (var id in new[] { "1.1.2", "1.1.3", "2.1.1" }) p.games.Add(new Profile.LeagueGame { gameId = id, state = MatchState.UNLOCKED });
        return p;
    }

    /// <summary>
    /// Casts each named field to Button and returns the interactable flags in argument order, so
    /// each assert compares against a bool array written in that same order; a field of any other
    /// type throws InvalidCastException.
    /// </summary>
    static bool[] On(object view, params string[] buttons) => buttons.Select(b => ((Button)Fixture.Field(view, b)).interactable).ToArray();
    static bool Shown(object view, string obj) => ((GameObject)Fixture.Field(view, obj)).activeSelf;
    static string Sprite(object view, string image) => ((Image)Fixture.Field(view, image)).sprite.name;
    /// <summary>
    /// The expected arrays below assume the rows come back in list order.
    /// </summary>
    static PopupSelectLevel_MatchInfo[] Rows() => Object.FindObjectsOfType<PopupSelectLevel_MatchInfo>();
    /// <summary>
    /// One text field read from every row; the overload below reads several fields from a single
    /// view.
    /// </summary>
    static string[] Texts(string field) => Rows().Select(r => Fixture.Text(r, field)).ToArray();
    static string[] Texts(object view, params string[] fields) => fields.Select(f => Fixture.Text(view, f)).ToArray();
    static T Open<T>() where T : Component => Object.FindObjectOfType<T>();
    /// <summary>
    /// Null when no gameplay panel is open; otherwise the codeId of the MatchData held in that
    /// panel's matchData field, which is how tests tell which match was started.
    /// </summary>
    static string Playing() => Open<PanelGameplay>() == null ? null : ((MatchData)Fixture.Field(Open<PanelGameplay>(), "matchData")).codeId;
    /// <summary>
    /// Accepts either a localization key, resolved through LocalizationManager, or a tutorial view
    /// whose text_mainContent is read, so a test compares the shown text with a key's text in
    /// whatever language is active.
    /// </summary>
    static string Says(object tutorial) => tutorial is string key ? LocalizationManager.GetLocaleString(key) : Fixture.Text(tutorial, "text_mainContent");

    [Fact]
    public void MainMenuBrowsesLeaguesOpensLevelsAndAsksBeforeQuitting()
    {
        Fixture.Game(Progress());
        var main = UISystem.GetPanel<PanelMain>();
        Assert.Equal("City League", Fixture.Text(main, "text_leagueName"));
        // The panel opens on the latest league, City: next is off, previous is on and only the
        // normal tier is open, as in the progress profile.
        Assert.Equal(new[] { false, true, true, false, false }, On(main, "btn_next", "btn_previous", "btn_normal", "btn_hard", "btn_insane"));
        main.PreviousLeague();
        Assert.Equal("Village League", Fixture.Text(main, "text_leagueName"));
        Assert.Equal("league_village", Sprite(main, "img_leagueIcon"));
        // In the Village League every tier is open and previous is off, because it is the first
        // league.
        Assert.Equal(new[] { true, false, true, true, true }, On(main, "btn_next", "btn_previous", "btn_normal", "btn_hard", "btn_insane"));

        main.PlayLastestProgress();
        var levels = Open<PopupSelectLevel>();
        Assert.Equal("Village League", Fixture.Text(levels, "text_leagueName"));
        // The level list is scrolled to a position the test pins at 0.45 to three decimals.
        Assert.Equal(0.45f, ((ScrollRect)Fixture.Field(levels, "rect_match")).verticalNormalizedPosition, 3);
        // Switches the already open list to the third tier, whose Village rewards are 120 and 130.
        main.EnterGameMode(2);
        Assert.Equal(new[] { "120", "130" }, Texts("text_goldReward"));

        bool quit = false;
        // Sets quit and returns !(true), which is false, so Application.wantsToQuit cancels the
        // real quit while the test still sees that Accept asked for one.
        Func<bool> refuse = () => !(quit = true);
        Application.wantsToQuit += refuse;
        Program.Run("back");
        var ask = Open<PopupOptions>();
        Assert.Equal("Quit", Fixture.Text(ask, "text_title"));
        ask.Accept();
        // Detached before the assert so the refusing handler does not stay attached after this
        // test.
        Application.wantsToQuit -= refuse;
        Assert.True(quit);

        UISystem.OpenPanel<PanelPvP>();
        Program.Run("back");
        // Back on the PvP panel keeps it open, leaves the main panel hidden and opens no Quit
        // popup.
        Assert.Equal((true, false, null), (Open<PanelPvP>() != null, main.gameObject.activeSelf, Open<PopupOptions>()));
        UISystem.OpenPanel<PanelRank>();
        // Opening the rank panel replaces PvP instead of stacking on it.
        Assert.Equal((true, null), (Open<PanelRank>() != null, Open<PanelPvP>()));
    }

    [Fact]
    public void SelectLevelListsATierAndTheTogglesSwitchTiers()
    {
        Fixture.Game(Progress());
        UISystem.GetPanel<PanelMain>().EnterGameMode(0);
        var levels = Open<PopupSelectLevel>();
        // The list opens on City, the latest league, so one step back reaches the Village matches
        // won in Progress.
        levels.PreviousLeague();
        Assert.Equal(new[] { "Village 1", "Village 2" }, Texts("text_matchName"));
        Assert.Equal(new[] { "3 - 1", "2 - 1" }, Texts("text_score"));
        Assert.All(Rows(), r => Assert.True(Shown(r, "obj_star")));

        // The toggles are reached through two private fields: the list's difficultyGroup and that
        // group's toggles array.
        var toggles = (UIToggleElement[])Fixture.Field(Fixture.Field(levels, "difficultyGroup"), "toggles");
        toggles[1].Toggle.isOn = true;
        Assert.Equal(new[] { "spr_off", "spr_on", "spr_off" }, toggles.Select(t => Sprite(t, "img_bg")));
        Assert.Equal(new[] { "80", "90" }, Texts("text_goldReward"));
        // In the hard tier only the first match is open; the second shows its lock.
        Assert.Equal(new[] { true, false }, Rows().Select(r => On(r, "btn_beginMatch")[0]));
        Assert.Equal(new[] { false, true }, Rows().Select(r => Shown(r, "obj_lock")));
        toggles[1].Toggle.isOn = false;
        // Turning the active toggle off is undone, so the group keeps one tier selected.
        Assert.True(toggles[1].Toggle.isOn);

        levels.NextLeague();
        Assert.Equal(new[] { "City 1", "City 2" }, Texts("text_matchName"));
        // Moving to another league resets the list to the normal tier.
        Assert.True(toggles[0].Toggle.isOn);
        Rows()[0].Play();
        Assert.Equal("City 1", Fixture.Text(Open<PopupPreviewMatch>(), "text_matchName"));
    }

    [Fact]
    public void PreviewShowsTheMatchAndPlayOpensItOrAsksForEnergy()
    {
        var p = Progress();
        p.energy = 0;
        // Zero energy with a refill still 15 minutes away, so Play has to ask for energy first.
        p.nextEnergyTime = DateTime.Now.AddMinutes(15).Ticks;
        Fixture.Game(p);
        var main = UISystem.GetPanel<PanelMain>();
        main.PreviousLeague();
        main.EnterGameMode(0);
        Rows()[1].Play();
        var preview = Open<PopupPreviewMatch>();
        // Rows()[1] is Village 2, so the preview shows its mode, name and required goals.
        Assert.Equal(new[] { "Time Attack", "Village 2", "Require 1 goal(s)" }, Texts(preview, "text_gameMode", "text_matchName", "text_scoreRequire"));
        Assert.Equal("enemy_eagles", Sprite(preview, "img_oppFlag"));
        Assert.Equal(720, ((Image)Fixture.Field(preview, "img_previewMatch")).sprite.texture.width);
        // Nothing of the match is built while only the preview is open.
        Assert.Empty(Object.FindObjectsOfType<Gameplay_Element>());

        preview.OnClick_Play();
        var dialog = Open<PopupOptions>();
        Assert.Equal("Not Enough Energy", Fixture.Text(dialog, "text_title"));
        // Accepting the no-energy dialog leads to the quick-buy popup and does not start the
        // match.
        dialog.Accept();
        Assert.Equal("More Energy", Fixture.Text(Open<PopupQuickBuy>(), "text_title"));
        Open<PopupQuickBuy>().Close();

        Testing.GetProfile().energy = 1;
        // With one energy the same preview button starts the match and closes the preview after a
        // second.
        preview.OnClick_Play();
        Program.Wait(1f);
        Assert.False(preview.gameObject.activeSelf);
        Assert.Equal("1.2.1", Playing());
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void CustomTeamAppliesNameAndFlagToTheProfile()
    {
        Fixture.Game(Fixture.Player());
        int changed = 0;
        // Counts profile-change events, so the assert can check that ApplyChanges raises exactly
        // one.
        Profile.OnProfileChanged += () => changed++;
        var custom = UISystem.OpenPanel<PanelCustom>();
        ((InputField)Fixture.Field(custom, "input_teamname")).text = "Hanoi Stars";
        custom.LoadNextPage();
        ((PanelCustom_FlagUI[])Fixture.Field(custom, "flagUIs"))[1].OnClick();
        Assert.Equal("it", Sprite(custom, "img_logo_preview"));
        custom.ApplyChanges();
        // The name and flag reach the profile only through ApplyChanges.
        Assert.Equal(("Hanoi Stars", "it", 1), (Testing.GetProfile().name, Testing.GetProfile().flag, changed));
    }

    [Fact]
    public void FlagPagesOpenOnTheSavedFlagAndHideSlotsPastTheEnd()
    {
        var p = Fixture.Player();
        // With the saved flag it, the panel opens on the page holding it: the last page, which
        // fills only two slots and hides the rest.
        p.flag = "it";
        Fixture.Game(p);
        var custom = UISystem.OpenPanel<PanelCustom>();
        var slots = (PanelCustom_FlagUI[])Fixture.Field(custom, "flagUIs");
        Assert.Equal(new[] { "es", "it" }, slots.Where(s => s.gameObject.activeSelf).Select(s => s.FlagId));
        Assert.True(Shown(slots[1], "selectedObj"));
        Assert.Equal(new[] { false, true }, On(custom, "btn_next", "btn_previous"));
        custom.LoadPreviousPage();
        // The previous page is full and has no selected slot, because the saved flag is not on it.
        Assert.DoesNotContain(slots, s => Shown(s, "selectedObj") || !s.gameObject.activeSelf);
        slots[3].OnClick();
        // A second click on the same slot keeps it selected, leaving one marked slot.
        slots[3].OnClick();
        Assert.Equal("fr", Sprite(custom, "img_logo_preview"));
        Assert.Single(slots, s => Shown(s, "selectedObj"));

        // An empty Profile resets the panel to the default name, the default logo and the first
        // page, which starts with vn.
        custom.LoadCustom(new Profile());
        Assert.Equal("Noname", ((InputField)Fixture.Field(custom, "input_teamname")).text);
        Assert.Equal(("flag_default", "vn"), (Sprite(custom, "img_logo_preview"), slots[0].FlagId));
    }

    [Fact]
    public void LanguagesSitInRowsOfThreeAndTheChoiceLastsToTheNextLaunch()
    {
        // No profile is given, so the language popup is shown.
        Fixture.Game();
        var popup = Open<PopupLanguageSelection>();
        var entries = Object.FindObjectsOfType<PopupLanguageSelection_UISelect>();
        Assert.Equal(new[] { "English", "Tiếng Việt" }, entries.Select(e => Fixture.Text(e, "text_content")));
        // The two entries share one row at y -72, with columns 220 apart starting at x -220.
        Assert.Equal(new[] { new Vector3(-220, -72, 0), new Vector3(0, -72, 0) }, entries.Select(e => e.transform.localPosition));
        // Selected with the code VI; the profile later stores it as vi.
        popup.SetCurrentSelected("VI");
        Assert.Equal(new[] { "spr_norm", "spr_selected" }, entries.Select(e => Sprite(e, "img")));
        popup.Apply();
        Program.Wait(1f);

        Fixture.Relaunch();
        // After a relaunch the saved language skips the popup and Vietnamese strings load.
        Assert.Null(Open<PopupLanguageSelection>());
        Assert.Equal("vi", Testing.GetProfile().lang);
        Assert.Equal("Thoát", LocalizationManager.GetLocaleString("quit"));
    }

    [Fact]
    public void FirstLaunchTutorialRunsTheMatchThenTheMenuStepsAndNeverAgain()
    {
        Fixture.Game();
        // Entry 0 is English; choosing it and applying starts the first-launch tutorial match.
        Object.FindObjectsOfType<PopupLanguageSelection_UISelect>()[0].OnClick();
        Open<PopupLanguageSelection>().Apply();
        Program.Wait(3f);
        var tutorial = Open<PopupTutorial>();
        Assert.Equal(Says("tut_0.1"), Says(tutorial));
        tutorial.OnClick_Target();
        Program.Wait(3f);
        // Tapping the target hides the tutorial so the posted mouse press can take the shot.
        Assert.False(tutorial.gameObject.activeSelf);
        Input.PostMouseButtonDown(0);
        Program.Wait(3f);
        Assert.Equal(Says("tut_0.2"), Says(tutorial));
        tutorial.OnClick_Target();
        Program.Wait(5f);
        Assert.Equal(Says("tut_0.3"), Says(tutorial));
        tutorial.OnClick_Target();
        Program.Wait(1f);
        Assert.True(UISystem.GetPanel<PanelMain>().gameObject.activeSelf);
        // When the match steps end the main panel opens with 10 energy and 100 gold.
        Assert.Equal((10, 100), (Testing.GetProfile().energy, Testing.GetProfile().gold));

        // The menu steps walk the player through the level list and the preview into match 1.1.1.
        tutorial.OnClick_Target();
        Assert.Equal(Says("tut_1.2"), Says(tutorial));
        tutorial.OnClick_Target();
        Assert.NotNull(Open<PopupSelectLevel>());
        tutorial.OnClick_Target();
        Assert.Equal("Village 1", Fixture.Text(Open<PopupPreviewMatch>(), "text_matchName"));
        tutorial.OnClick_Target();
        Program.Wait(1f);
        Assert.Equal("1.1.1", Playing());
        // By now every tutorial id in Fixture.Tutorials is recorded in the profile.
        Assert.Equal(Fixture.Tutorials, Testing.GetProfile().tutorials);
        var bar = (PanelGameplay_ItemUI[])Fixture.Field(Open<PanelGameplay>(), "itemUIs");
        Assert.Equal(new[] { "2", "+", "1", "+" }, bar.Select(i => Fixture.Text(i, "text_useTime")));
        Assert.Empty(EngineLoop.Exceptions);

        Fixture.Relaunch();
        Assert.True(UISystem.GetPanel<PanelMain>().gameObject.activeSelf);
        // With all steps recorded a relaunch opens the main panel and no tutorial.
        Assert.Null(Open<PopupTutorial>());
    }

    [Fact]
    public void TutorialStepsShowOnlyWhenDueAndPayOnce()
    {
        var p = Fixture.Player();
        // Only step 0.0 counts as done, so 0.1 is the only step due.
        p.tutorials.RemoveAll(t => t != "tutorial_0.0");
        Fixture.Game(p);
        var tutorial = UISystem.ShowPopup<PopupTutorial>();
        // LoadTutorial refuses a finished step, a step whose earlier step is not done, and an
        // unknown id, and keeps the popup hidden.
        Assert.All(new[] { "tutorial_0.0", "tutorial_0.2", "tutorial_9.9" }, id => Assert.False(tutorial.LoadTutorial(id)));
        Assert.False(tutorial.gameObject.activeSelf);

        Assert.True(tutorial.LoadTutorial("tutorial_0.1"));
        for (int i = 0; i < 10; i++) tutorial.OnClick_Background();
        // Background taps do not finish step 0.1: the overlay stays at alpha 0.75 and the profile
        // does not record the step.
        Assert.Equal(0.75f, ((Image)Fixture.Field(tutorial, "img_overlay")).color.a, 3);
        Assert.DoesNotContain("tutorial_0.1", Testing.GetProfile().tutorials);

        string completed = null;
        PopupTutorial.OnCompleteTutorial += id => completed = id;
        for (int i = 0; i < 2; i++)
        {
            // ForceLoadTutorial skips the due check, so step 6.1 is shown and closed twice; the
            // asserts expect its id reported and its reward counted once.
            tutorial.ForceLoadTutorial("tutorial_6.1");
            tutorial.OnClick_Background();
        }
        Assert.Equal(("tutorial_6.1", 200, 15), (completed, Testing.GetProfile().gold, Testing.GetProfile().energy));
        // Once recorded, the step cannot be loaded again.
        Assert.False(tutorial.LoadTutorial("tutorial_6.1"));
    }

    [Fact]
    public void LatestProgressIsTheLastOpenMatchOfTheTier()
    {
        Fixture.Data();
        var pf = Fixture.Profile(out _);
        // A fresh profile's latest normal match is 1.1.1 with progress 0; a locked tier or league
        // answers an empty string.
        Assert.Equal(("1.1.1", 0f), (pf.GetLatestLeagueProgress("1", out float progress), progress));
        Assert.Equal("", pf.GetLatestLeagueProgress("1", 1, out _));
        Assert.Equal("", pf.GetLatestLeagueProgress("2", out _));
        pf.ClearMatch("1.1.1", 1);
        // After the first clear the latest match is 1.2.1, and progress rounds to 55 hundredths.
        Assert.Equal(("1.2.1", 55), (pf.GetLatestLeagueProgress("1", out progress), (int)Math.Round(progress * 100)));
        pf.ClearMatch("1.2.1", 1);
        Assert.Equal("1.1.3", pf.GetLatestLeagueProgress("1", 2, out _));
        // Tier 2 is the insane tier, whose first match 1.1.3 is now open; tier 7 does not exist
        // and answers 1.2.1, the last open normal match.
        Assert.Equal("1.2.1", pf.GetLatestLeagueProgress("1", 7, out _));
    }
}
