/*
 * Plays matches the way the player does and checks what each action leaves behind. Each test
 * builds the game scene from a saved profile, starts a match with Fixture.Play, and then calls the
 * bar's, panels' and popups' click handlers directly. Program.Wait advances the engine clock
 * between actions. The asserts then read view texts and private fields by name, along with the
 * saved profile and Time.timeScale. The engine keeps one scene, so every test starts with
 * Fixture.Game or Fixture.Profile to get a fresh scene and PlayerPrefs file.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// A match as the player plays it: the item bar and its effects, pause, the
/// result popup's actions and the video offers.
/// </summary>
public class MatchActionTests
{
    /// <summary>
    /// Each listed item id is owned with a count of 1 on top of Fixture.Player's profile, which is
    /// past the tutorial and set to English, so no tutorial popup gets between the taps and the
    /// bar.
    /// </summary>
    static Profile Player(int gold, params string[] items)
    {
        var p = Fixture.Player();
        p.gold = gold;
        p.items = items.Select(id => new Profile.GameItem { id = id, value = 1 }).ToList();
        return p;
    }

    static PanelGameplay Panel => UISystem.GetPanel<PanelGameplay>();
    /// <summary>
    /// The bar's slot views are read from the panel's itemUIs field, so Slots[0] is the first slot
    /// of that array.
    /// </summary>
    static PanelGameplay_ItemUI[] Slots => (PanelGameplay_ItemUI[])Fixture.Field(Panel, "itemUIs");
    /// <summary>
    /// The three seconds of frames after the click let the item's effect take hold before the
    /// caller asserts.
    /// </summary>
    static void Use(int slot) { Slots[slot].OnClick(); Program.Wait(3); }
    // What the goal and the field's edge do when the ball reaches them.
    static void Goal(Gameplay gp) { Object.FindObjectOfType<Gameplay_Goal>().Bounce(gp.FirstBall); Program.Wait(3); }
    /// <summary>
    /// Goal and Miss both act on gp.FirstBall only, so the ball must be in play for them to count.
    /// </summary>
    static void Miss(Gameplay gp) { Object.FindObjectOfType<Gameplay_OutOfLine>().Bounce(gp.FirstBall); Program.Wait(3); }
    static Gameplay_GoalKeeper Keeper => Object.FindObjectOfType<Gameplay_GoalKeeper>();
    /// <summary>
    /// The blizzard's freeze shows as the keeper's Gameplay_Attribute_Move being disabled.
    /// </summary>
    static bool Frozen => !Keeper.GetComponent<Gameplay_Attribute_Move>().enabled;
    static bool Sheep => ((GameObject)Fixture.Field(Keeper, "sheepObj")).activeSelf;


    /// <summary>
    /// The name shows which match the preview opened for, for example "Village 1" for 1.1.1 and
    /// "Village 2" for 1.2.1.
    /// </summary>
    static string Preview => Fixture.Text(Object.FindObjectOfType<PopupPreviewMatch>(), "text_matchName");

    [Fact]
    public void OwnedItemsFromTheBarRunTheirEffects()
    {
        // Gold is 0, so a click on a slot whose item is used up cannot quietly buy another one.
        Fixture.Game(Player(0, "it_extra_ball", "it_blizzard", "it_sheep", "it_power", "it_torch"));
        var gp = Fixture.Play("2.1.3");
        // Match 2.1.3 has at least one element with a life, which the torch must clear at the end
        // of this test.
        Assert.NotEmpty(Object.FindObjectsOfType<Gameplay_Attribute_Life>());

        Use(0);
        Assert.Equal("7", Fixture.Text(Panel, "text_requireLeft"));
        Assert.Equal(0, Testing.GetProfile().items[0].value);
        // A used-up item leaves the bar, so each Use(0) after this plays the next owned item
        // (blizzard, then sheep, power and torch).
        Assert.Equal("it_blizzard", Slots[0].ItemData.codeId);
        Use(0);
        Assert.True(Frozen);
        Use(0);
        Assert.True(Sheep);
        Use(0);
        // With power the ball's speed is 10; once the effect ends it is back to 7 (see the next
        // test), and the one child on the ball goes with it.
        Assert.Equal(10f, gp.FirstBall.ballSpeed);
        Assert.Equal(1, gp.FirstBall.transform.childCount);
        // Fixture.Log captures the console while the torch is used, so its use_item line can be
        // checked.
        string log = Fixture.Log(() => Use(0));
        Assert.Empty(Object.FindObjectsOfType<Gameplay_Attribute_Life>());
        Assert.Contains("use_item match=2.1.3 item=it_torch", log);
        // Once the last owned item is spent, slot 0 is hidden.
        Assert.False(Slots[0].gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // Besides the effects, no frame may have thrown.
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void BlizzardSheepAndPowerLastUntilTheSecondTurnStart()
    {
        Fixture.Game(Player(0, "it_blizzard", "it_sheep", "it_power"));
        var gp = Fixture.Play("2.1.3");
        // Blizzard, sheep and power all go on before the first miss, so all three can be watched
        // across two turns.
        for (int i = 0; i < 3; i++) Use(1);
        Miss(gp);
        // After the first miss all three are still on: the ball is frozen, the sheep is shown and
        // the speed is still 10.
        Assert.True(Frozen && Sheep);
        Assert.Equal(10f, gp.FirstBall.ballSpeed);
        Miss(gp);
        // After the second miss they are all off: the speed is back from 10 to 7 and the power's
        // child object is gone.
        Assert.False(Frozen || Sheep);
        Assert.Equal(7f, gp.FirstBall.ballSpeed);
        Assert.Equal(0, gp.FirstBall.transform.childCount);
    }

    [Fact]
    public void TheBarKeepsTheItemsOfTheMatchModeInPagesOfFour()
    {
        Fixture.Game(Player(0));
        // Only active slots are listed, each code id without its first three characters, so
        // "it_extra_ball" reads "extra_ball".
        string Page() => string.Join(",", Slots.Where(s => s.gameObject.activeSelf).Select(s => s.ItemData.codeId.Substring(3)));
        var buttons = new[] { "btn_next", "btn_previous" }.Select(b => (UnityEngine.UI.Button)Fixture.Field(Panel, b)).ToArray();

        Panel.SetMatchData(DataCenter.Instance.MatchDatas.Get("1.1.1"));
        // Match 1.1.1's mode has five items: four fill the first page, so only Next is enabled,
        // and the fifth sits alone on the second page with only Previous enabled.
        Assert.Equal("extra_ball,blizzard,sheep,power", Page());
        Assert.Equal((true, false), (buttons[0].interactable, buttons[1].interactable));
        Panel.NextPage();
        Assert.Equal("torch", Page());
        Assert.Equal((false, true), (buttons[0].interactable, buttons[1].interactable));

        // Setting a new match goes back to the first page even though the bar was on page two, and
        // this mode has extra_time in place of extra_ball.
        Panel.SetMatchData(DataCenter.Instance.MatchDatas.Get("1.1.3"));
        Assert.Equal("extra_time,blizzard,sheep,power", Page());
    }

    [Fact]
    public void WithNoneOwnedQuickBuyPaysGoldOrWaitsForGoldToArrive()
    {
        Fixture.Game(Player(110));
        var gp = Fixture.Play("2.1.3");
        Slots[0].OnClick();
        var buy = Object.FindObjectOfType<PopupItemQuickBuy>();
        // Opening the quick-buy popup pauses the match.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Buy 1 Extra Ball for gold?", Fixture.Text(buy, "text_desc"));
        // The price text is price/gold held: 50 against 110, and the 110 − 50 = 60 left is checked
        // below.
        Assert.Equal("50/110", Fixture.Text(buy, "text_price"));
        buy.Purchase();
        Program.Wait(3);
        Assert.Equal(60, Testing.GetProfile().gold);
        // The bought extra ball is used at once, as in the first test, so the remaining count
        // reads 7.
        Assert.Equal("7", Fixture.Text(Panel, "text_requireLeft"));

        Slots[0].OnClick();
        // Slot 0 now holds the 80-gold blizzard; the 60 held is less than 80, so it is shown in
        // red.
        Assert.Equal("80/<color=red>60</color>", Fixture.Text(buy, "text_price"));
        buy.Purchase();
        var gold = Object.FindObjectOfType<PopupQuickBuy>();
        // Firing the profile event with no gold added must leave the quick buy open and waiting.
        Profile.OnProfileChanged();
        Assert.True(buy.gameObject.activeSelf);
        Object.FindObjectsOfType<PopupQuickBuy_ItemUI>()[0].Purchase();
        // Buying gold completes the waiting purchase and closes both popups, leaving 30 gold after
        // the 80 is paid; the blizzard then freezes the keeper.
        Assert.False(buy.gameObject.activeSelf || gold.gameObject.activeSelf);
        Assert.Equal(30, Testing.GetProfile().gold);
        Program.Wait(3);
        Assert.True(Frozen);

        // Pressed twice, then given up: gold arriving later buys nothing.
        Slots[0].OnClick();
        buy.Purchase();
        buy.Purchase();
        Object.FindObjectOfType<PopupQuickBuy>().Close();
        buy.CancelPurchase();
        Testing.GetProfile().gold = 100;
        Profile.OnProfileChanged?.Invoke();
        // The purchase was cancelled, so the 100 gold set afterwards is not spent.
        Assert.Equal(100, Testing.GetProfile().gold);
        Program.Wait(3);
        Assert.Equal(1f, Time.timeScale);
        // The match resumes on its own after the cancel.
        Assert.Equal(Gameplay.GameplayState.PLAYING, gp.State);
    }

    [Fact]
    public void PauseMutesTheChannelsResumesAfterItsBannerRetriesAndQuits()
    {
        var p = Player(0);
        // The free-item video offer on the retry is tested on its own; its cooldown keeps it away here.
        p.nextFreeVideo = DateTime.Now.AddHours(1).Ticks;
        Fixture.Game(p);
        var gp = Fixture.Play("1.1.1");
        Panel.ShowPausePopup();
        var pause = Object.FindObjectOfType<PopupPause>();
        var music = (PopupPause_ToggleSetting)Fixture.Field(pause, "setting_music");
        var audio = (PopupPause_ToggleSetting)Fixture.Field(pause, "setting_audio");
        // Each sound channel's AudioSource is read from its private source field.
        AudioSource Source(SoundSystem s) => (AudioSource)Fixture.Field(s, "source");
        // Round one mutes music and effects, round two unmutes them. Checking both && and ||
        // proves that the two channels always change together.
        foreach (bool muted in new[] { true, false })
        {
            music.OnToggle();
            audio.OnToggle();
            Assert.Equal(muted, Source(SoundSystem.soundBGs).mute && Source(SoundSystem.soundEffects).mute);
            Assert.Equal(muted, Source(SoundSystem.soundBGs).mute || Source(SoundSystem.soundEffects).mute);
        }

        pause.ResumePlay();
        Program.Wait(0.1f);
        Assert.NotNull(Object.FindObjectOfType<Gameplay_EventAnim_Resume>());
        // Resume plays its banner with the game still paused; time starts again only after the
        // banner.
        Assert.Equal(0f, Time.timeScale);
        Program.Wait(3);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Gameplay.GameplayState.PLAYING, gp.State);

        // Left while the first teammate holds the ball, the match plays again from its new ball.
        Panel.ShowPausePopup();
        pause.RetryPlay();
        // Retry goes back to the same match's preview rather than straight into play.
        Assert.Equal("Village 1", Preview);
        Object.FindObjectOfType<PopupPreviewMatch>().OnClick_Play();
        Program.Wait(4);
        Program.Run("tap");
        Program.Wait(1.5f);
        Program.Run("tap");
        Program.Wait(1.5f);
        // Two taps, a shot to the next teammate and then one at goal, turn 1.1.1's starting 0 - 1
        // into 1 - 1.
        Assert.Equal("1 - 1", Fixture.Text(Panel, "text_gameScore"));
        Panel.ShowPausePopup();
        // A match left midway is reported with the result undefined.
        Assert.Contains("game_result match=1.1.1 result=undefined", Fixture.Log(pause.BackToMainScene));
        Program.Wait(1);
        Assert.True(UISystem.GetPanel<PanelMain>().gameObject.activeSelf);
        Assert.False(Panel.gameObject.activeSelf);
    }

    [Fact]
    public void ResultPopupSharesRatesAndGoesOnToTheNextMatchHomeOrRetry()
    {
        Fixture.Game(Player(0));
        Fixture.Play("1.1.1").SetWinAbsolutely();
        Program.Wait(8);
        var result = Object.FindObjectOfType<PopupMatchResult>();
        result.ShareFacebook();
        Program.Wait(0.1f);
        var picture = (UnityEngine.UI.Image)Fixture.Field(Object.FindObjectOfType<PopupShareFacebook>(), "img_picture");
        // The shared picture's texture is as wide as the screen.
        Assert.Equal(Screen.width, picture.sprite.texture.width);
        // Rating opens the store page, which shows in the log as an OpenURL line.
        Assert.Contains("[OpenURL] market://details", Fixture.Log(result.RateGame));

        result.GoToNextMatch();
        Assert.Equal("Village 2", Preview);
        // Going on to the next match also brings up the rate prompt over its preview.
        var rate = Object.FindObjectOfType<PopupOptions>();
        Assert.Equal("Rate Game", Fixture.Text(rate, "text_title"));
        Assert.Contains("[OpenURL] market://details", Fixture.Log(rate.Accept));
        Assert.True(Testing.GetProfile().isRated);

        Fixture.Play("1.2.1").SetWinAbsolutely();
        Program.Wait(8);
        // Retry reopens the match just played, here 1.2.1 (Village 2).
        result.Retry();
        Assert.Equal("Village 2", Preview);
        Fixture.Play("1.2.1").SetWinAbsolutely();
        Program.Wait(8);
        result.GoToHome();
        Assert.True(UISystem.GetPanel<PanelMain>().gameObject.activeSelf);
        Assert.False(result.gameObject.activeSelf || Panel.gameObject.activeSelf);
    }

    [Fact]
    public void RatePromptWaitsForALaterLaunchAndTwentyFiveMinutesAfterANo()
    {
        var pf = Fixture.Profile(out var profile);
        // A fresh profile is on its first launch (openGameTime 0), so no prompt is shown yet.
        Assert.False(pf.CanShowRatePopup());
        profile.openGameTime = 1;
        Assert.True(pf.CanShowRatePopup());
        pf.UserRatePopup(false);
        Assert.False(pf.CanShowRatePopup());
        // Saying no puts the next prompt 25 minutes ahead; the range allows for the time the test
        // itself takes.
        Assert.InRange(new TimeSpan(profile.nextRatePopup - DateTime.Now.Ticks).TotalMinutes, 24.9, 25);
        profile.nextRatePopup = DateTime.Now.AddSeconds(-1).Ticks;
        Assert.True(pf.CanShowRatePopup());
        pf.UserRatePopup(true);
        // Once the player has agreed to rate, the prompt never comes back, whatever the time.
        Assert.False(pf.CanShowRatePopup());
    }

    [Theory]
    [InlineData(MatchState.UNLOCKED, true)]
    [InlineData(MatchState.PASSED, false)]
    public void FirstWinOfALeaguesLastNormalMatchShowsTheCupStepThenTheNextLeague(MatchState state, bool cup)
    {
        var p = Player(0);
        p.games.Add(new Profile.LeagueGame { gameId = "1.1.1", state = MatchState.PASSED });
        // Only a first win counts: UNLOCKED with playTime 0 gets the cup step, while PASSED with
        // playTime 1 is a replay and gets none.
        p.games.Add(new Profile.LeagueGame { gameId = "1.2.1", state = state, playTime = cup ? 0 : 1 });
        Fixture.Game(p);
        Fixture.Play("1.2.1").SetWinAbsolutely();
        Program.Wait(8);
        var tutorial = Object.FindObjectOfType<PopupTutorial>();
        Assert.Equal(cup, tutorial != null);
        if (!cup) return;
        Assert.Equal("You won the cup of Village League! A new league is open.", Fixture.Text(tutorial, "text_mainContent"));
        tutorial.OnClick_Target();
        Assert.Contains("tutorial_6.1", Testing.GetProfile().tutorials);
        // From 0 gold: 60 for winning 1.2.1 (the same amount MatchTests gets on its penalty win,
        // 100 → 160), plus 200 for the cup.
        Assert.Equal(60 + 200, Testing.GetProfile().gold);
        // Closing the cup step opens the first match of the next league.
        Assert.Equal("City 1", Preview);
    }

    [Fact]
    public void AReplayOfAnUnpassedMatchOffersAFreeItemForAVideo()
    {
        var p = Player(0);
        // Played once but not passed, so starting it again is a replay that qualifies for the
        // free-item offer.
        p.games.Add(new Profile.LeagueGame { gameId = "1.1.1", state = MatchState.UNLOCKED, playTime = 1 });
        Fixture.Game(p);
        var gp = Fixture.Play("1.1.1");
        var offer = Object.FindObjectOfType<PopupWatchVideo>();
        Assert.Equal("Extra Item", Fixture.Text(offer, "text_title"));
        Assert.Equal("gift", ((UnityEngine.UI.Image)Fixture.Field(offer, "img_icon")).sprite.name);
        // The offer pauses the match until the player answers.
        Assert.Equal(0f, Time.timeScale);
        // With Unity Ads not ready the video comes from AdMob.
        Environment.SetEnvironmentVariable("UNITYADS_READY", "0");
        string log = Fixture.Log(offer.Watch);
        // Clearing the variable makes Unity Ads ready again in its stub, since only "0" makes it
        // not ready.
        Environment.SetEnvironmentVariable("UNITYADS_READY", null);
        Assert.Contains("[ads] rewarded video shown", log);
        Program.Wait(3);
        // The video adds exactly one item, with a count of 1, and it is not extra time.
        var item = Testing.GetProfile().items.Single();
        Assert.Equal(1, item.value);
        Assert.NotEqual("it_extra_time", item.id);
        // The new item shows in a bar slot with a use count of 1.
        Assert.Contains(Slots, s => s.ItemData.codeId == item.id && Fixture.Text(s, "text_useTime") == "1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Gameplay.GameplayState.PLAYING, gp.State);

        // Within the cooldown the next replay offers nothing.
        Panel.ShowPausePopup();
        Object.FindObjectOfType<PopupPause>().RetryPlay();
        Object.FindObjectOfType<PopupPreviewMatch>().OnClick_Play();
        Program.Wait(4);
        Assert.Null(Object.FindObjectOfType<PopupWatchVideo>());
    }

    [Theory]
    [InlineData(true, "2-1")]
    [InlineData(false, "1-1")]
    public void APenaltyPhaseEndingTiedOffersOneMoreKickForAVideo(bool watch, string score)
    {
        Fixture.Game(Player(0));
        var gp = Fixture.Play("1.1.1");
        // 1.1.1 starts at 0 - 1 with three balls: one goal and two misses end normal play tied at
        // 1 - 1, which starts the penalty.
        Goal(gp);
        Miss(gp);
        Miss(gp);
        Program.Wait(4);
        // Missing the penalty kick leaves the score tied again, and that brings up the offer.
        Miss(gp);
        var offer = Object.FindObjectOfType<PopupWatchVideo>();
        Assert.Equal("Extra Chance", Fixture.Text(offer, "text_title"));
        if (!watch) offer.No();
        else
        {
            offer.Watch();
            Program.Wait(4);
            Goal(gp);
        }
        Program.Wait(8);
        // Watching the video gives one more kick, which scores for 2-1; saying no leaves the
        // result at 1-1.
        Assert.Equal(score, Fixture.Text(Object.FindObjectOfType<PopupMatchResult>(), "text_score"));
    }
}
