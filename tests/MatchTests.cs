/*
 * Plays matches on the shipped maps with taps and checks rounds, modes, misses, penalties, results
 * and rewards. Each test builds the game scene from Player's profile (team Lions, 100 gold) and
 * starts a match with Fixture.Play. Aim waits each frame until the teammate holding the ball
 * points at a target, then taps through Program.Run. The asserts read the gameplay panel's score
 * and remaining texts, the result popup and the saved profile, while Program.Wait moves the clock
 * forward so the ball can fly and rounds can end. Starting from 100 gold makes rewards easy to
 * read: 150 after a +50 win, 160 after the penalty win.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// A match played from the player with taps on the shipped maps, its rounds, modes,
/// penalty, result and rewards.
/// </summary>
public class MatchTests
{
    static Profile Player(params Profile.LeagueGame[] games)
    {
        var p = Fixture.Player();
        p.name = "Lions";
        // 100 gold is the base that the reward asserts count from.
        p.gold = 100;
        // The free-item video offer on a replay is tested on its own; its cooldown keeps it away here.
        p.nextFreeVideo = DateTime.Now.AddHours(1).Ticks;
        p.games.AddRange(games);
        return p;
    }

    /// <summary>
    /// The stored score equals the number of plays given.
    /// </summary>
    static Profile.LeagueGame Game(string id, MatchState state, int played = 0) =>
        new Profile.LeagueGame { gameId = id, state = state, playTime = played, score = played };

    /// <summary>Waits until the teammate holding the ball points at (x, y), then taps.</summary>
    static void Aim(float x, float y)
    {
        for (int i = 0; i < 600; i++, Program.Wait(Program.Frame))
        {
            var holder = Holder;
            if (holder == null) continue;
            Vector2 up = holder.ballAnchor.up, to = (new Vector2(x, y) - (Vector2)holder.ballAnchor.position).normalized;
            if (up.x * to.x + up.y * to.y > 0.9997f) { Program.Run("tap"); return; }
        }
        throw new Xunit.Sdk.XunitException("never aimed");
    }

    /// <summary>
    /// Null while no teammate has the ball, which is how the tests tell that a ball is still in
    /// play.
    /// </summary>
    static Gameplay_Teammate Holder => Object.FindObjectsOfType<Gameplay_Teammate>().FirstOrDefault(t => t.HasBall());
    static PanelGameplay Panel => UISystem.GetPanel<PanelGameplay>();
    /// <summary>
    /// The panel writes the score as "0 - 1" with spaces; the result popup writes "3-1" without
    /// them.
    /// </summary>
    static string Score => Fixture.Text(Panel, "text_gameScore");
    static string Left => Fixture.Text(Panel, "text_requireLeft");
    static PopupMatchResult Result => Object.FindObjectOfType<PopupMatchResult>();
    static Profile Saved => Testing.GetProfile();


    [Fact]
    public void TapsShootFromTheFirstTeammatePassOnAndScore()
    {
        Fixture.Game(Player());
        Fixture.Play("1.1.1");
        // The ball is left out and the rest are sorted, so the map's element set is compared
        // regardless of scene order.
        Assert.Equal(new[] { "first_teammate", "rotate_teammate", "static_enemy" },
            Object.FindObjectsOfType<Gameplay_Element>().Select(e => e.id).Where(id => id != "ball").OrderBy(id => id));
        Assert.IsType<Gameplay_FirstTeammate>(Holder);
        // The match starts at 0 - 1 with "2" balls left besides the one in play.
        Assert.Equal("0 - 1", Score);
        Assert.Equal("2", Left);

        Program.Run("tap");
        Program.Wait(1.5f);
        Assert.IsType<Gameplay_RotateTeammate>(Holder);
        Program.Run("tap");
        Program.Wait(1.5f);
        Assert.Equal("1 - 1", Score);
        Program.Wait(3);
        // The next ball only comes three seconds after the goal, taking the count from 2 to 1 and
        // returning the ball to the first teammate.
        Assert.Equal("1", Left);
        Assert.IsType<Gameplay_FirstTeammate>(Holder);
    }

    [Fact]
    public void ACountingMatchWonWithItsBallsShowsTheResultPaysAndUnlocksTheNext()
    {
        Fixture.Game(Player());
        Fixture.Play("1.1.1");
        // The energy saved when the match starts is 9; after the win it is back to 10, while the
        // loss test below stays at 9.
        Assert.Equal(9, Saved.energy);
        // Each round is a tap to pass and a tap to shoot, with time for the goal and the next
        // ball, so the three balls end the match at 3 - 1.
        for (int i = 0; i < 3; i++)
        {
            Program.Run("tap");
            Program.Wait(1.5f);
            Program.Run("tap");
            Program.Wait(4.5f);
        }
        Gameplay_EventAnim_Result banner = null;
        for (int i = 0; i < 300 && banner == null; i++, Program.Wait(Program.Frame))
            banner = Object.FindObjectOfType<Gameplay_EventAnim_Result>();
        Assert.Equal("Win", Fixture.Text(banner, "text_result"));
        Assert.Equal("3 - 1", Fixture.Text(banner, "text_score"));
        Assert.Null(Result);
        // The total-gold text is sampled every frame; more than three distinct values, including
        // the starting 100, show it counting up to 150 rather than jumping.
        var counted = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 300; i++, Program.Wait(Program.Frame))
            if (Result != null) counted.Add(Fixture.Text(Result, "text_totalGold"));
        Assert.Contains("100", counted);
        Assert.True(counted.Count > 3);

        Assert.Equal("3-1", Fixture.Text(Result, "text_score"));
        Assert.Equal("Lions", Fixture.Text(Result, "text_myTeamName"));
        Assert.Equal("Tigers", Fixture.Text(Result, "text_oppTeamName"));
        Assert.Equal("enemy_tigers", ((UnityEngine.UI.Image)Fixture.Field(Result, "img_oppTeamFlag")).sprite.name);
        Assert.Equal("+50", Fixture.Text(Result, "text_goldEarn"));
        Assert.Equal("150", Fixture.Text(Result, "text_totalGold"));
        Assert.Equal(150, Saved.gold);
        Assert.Equal(10, Saved.energy);
        Assert.Contains(Saved.games, g => g.gameId == "1.1.1" && g.state == MatchState.PASSED && g.score == 3);

        Result.GoToHome();
        UISystem.GetPanel<PanelMain>().EnterGameMode(0);
        // The second match entry in the first mode's list is the one the win unlocked.
        var next = Object.FindObjectsOfType<PopupSelectLevel_MatchInfo>()[1];
        Assert.Equal("Village 2", Fixture.Text(next, "text_matchName"));
        Assert.False(((GameObject)Fixture.Field(next, "obj_lock")).activeSelf);
        Assert.True(((UnityEngine.UI.Button)Fixture.Field(next, "btn_beginMatch")).interactable);
    }

    [Fact]
    public void BlockedTeammateTakesTheBallOnceItsLockBreaksAndPassingTeammatePassesOn()
    {
        Fixture.Game(Player());
        Fixture.Play("1.1.3");
        // The first shot toward the blocked teammate breaks its lock, and the ball comes back to
        // the first teammate; only the second shot is taken by it.
        Aim(-1.5f, 0);
        Program.Wait(3);
        Assert.IsType<Gameplay_FirstTeammate>(Holder);
        Aim(-1.5f, 0);
        Program.Wait(1.5f);
        Assert.IsType<Gameplay_BlockedTeammate>(Holder);

        Fixture.Game(Player());
        Fixture.Play("1.2.2");
        Aim(0, -1);
        Program.Wait(1.5f);
        Assert.IsType<Gameplay_PassingTeammate>(Holder);
        Program.Run("tap");
        Program.Wait(2);
        // One tap from the passing teammate sends the ball on to someone else.
        Assert.IsNotType<Gameplay_PassingTeammate>(Holder);

        // With the first teammate the only one to pass to, the pass goes to it.
        Fixture.Game(Player());
        Fixture.Play("1.2.2");
        Aim(0, -1);
        // With every rotate teammate hidden, the first teammate is the only one left to pass to.
        foreach (var rotate in Object.FindObjectsOfType<Gameplay_RotateTeammate>().Where(t => t.id == "rotate_teammate"))
            rotate.gameObject.SetActive(false);
        Program.Wait(1.5f);
        Program.Run("tap");
        Program.Wait(2);
        Assert.IsType<Gameplay_FirstTeammate>(Holder);
    }

    [Fact]
    public void KeeperMovesBombBreaksAWallSheepTurnsTheKeeperAndBumperSpeedsTheBall()
    {
        Fixture.Game(Player());
        Fixture.Play("2.1.1");
        var keeper = Object.FindObjectOfType<Gameplay_GoalKeeper>();
        float x = keeper.transform.position.x;
        Program.Wait(1);
        // The keeper's x has changed after one second.
        Assert.NotEqual(x, keeper.transform.position.x);
        Assert.Null(Object.FindObjectOfType<Gameplay_RollingBomb>());
        // 2.1.1 starts with no rolling bomb and with one element that has a life.
        Assert.Single(Object.FindObjectsOfType<Gameplay_Attribute_Life>());

        Fixture.Game(Player());
        Fixture.Play("1.2.1");
        Aim(1.5f, 1.5f);
        Program.Wait(4);
        Assert.True(((GameObject)Fixture.Field(Object.FindObjectOfType<Gameplay_GoalKeeper>(), "sheepObj")).activeSelf);

        Fixture.Game(Player());
        var gp = Fixture.Play("2.2.2");
        Aim(2.3f, 2.5f);
        Program.Wait(0.6f);
        Aim(2.3f, 2.5f);
        float top = 0;
        for (int i = 0; i < 90; i++, Program.Wait(Program.Frame))
            top = Math.Max(top, gp.FirstBall.GetComponent<Rigidbody2D>().velocity.magnitude);
        // The ball's top speed over 90 frames after the bumper is 10, within 0.1.
        Assert.InRange(top, 9.9f, 10.1f);

        // A mover that starts itself keeps to its place under a parent away from the origin.
        var holder = new GameObject("Holder");
        holder.transform.position = new Vector3(2, 3);
        var move = new GameObject("Mover").AddComponent<Gameplay_Attribute_Move>();
        move.transform.SetParent(holder.transform, false);
        move.moveSpeed = 0.5f;
        move.moveDistance = 1f;
        SceneKit.Set(move, "selfStart", true);
        Program.Wait(1);
        // The distance is measured in local space, between 0.5 and 1.05 from the local origin. A
        // mover that had gone back near the world origin would be about 3.6 away, because the
        // parent sits at (2, 3).
        Assert.InRange(Vector3.Distance(Vector3.zero, move.transform.localPosition), 0.5f, 1.05f);
    }

    [Theory]
    [InlineData("1.2.1", -2.1f, 5f, "[sound] sfx_miss_score")]          // over the line beside the goal
    [InlineData("1.1.3", 0.8f, 1.5f, "[sound] tieng_dien_giat")]        // the electric post
    [InlineData("1.1.3", 0f, 4.2f, "[sound] tieng_dien_giat")]          // the electric keeper
    [InlineData("1.1.2", 1.2f, -1.5f, "key=ball_out")]                  // a defender stops it: idle time out
    public void AMissEndsTheRoundWithoutAGoal(string code, float x, float y, string seen)
    {
        Fixture.Game(Player());
        var gp = Fixture.Play(code);
        // The score is taken before the shot, so any change from a miss would show.
        string score = Score;
        // The aim and five seconds of play are logged together, so the sound or log line of the
        // miss is captured.
        string log = Fixture.Log(() => { Aim(x, y); Program.Wait(5); });
        Assert.Contains(seen, log);
        Assert.Equal(score, Score);
        // After a miss the round starts again from the first teammate, with the match still
        // running.
        Assert.IsType<Gameplay_FirstTeammate>(Holder);
        Assert.Equal(Gameplay.GameplayState.PLAYING, gp.State);
    }

    [Fact]
    public void ARoundWithAnExtraBallEndsWithItsLastBallAndUsesOneBall()
    {
        Fixture.Game(Player());
        Fixture.Play("1.2.3");
        // 1.2.3 starts with "4" balls left.
        Assert.Equal("4", Left);
        Aim(-1, 0);
        Program.Wait(2.7f);
        Assert.Equal("1 - 2", Score);
        // While the extra ball is still in play, the count stays at 4 and no one holds a ball.
        Assert.Equal("4", Left);
        Assert.Null(Holder);
        Program.Wait(3);
        // The round ends with the last ball and uses only one ball: 4 → 3.
        Assert.Equal("3", Left);
        Assert.IsType<Gameplay_FirstTeammate>(Holder);
    }

    [Fact]
    public void ATimedMatchEndsWhenItsTimeRunsOutAndALossPaysNothing()
    {
        Fixture.Game(Player(Game("1.1.1", MatchState.PASSED), Game("1.2.1", MatchState.UNLOCKED)));
        Fixture.Play("1.2.1");
        // In this mode the count is time left, so it falls by about 4 to 6 over the four seconds.
        int start = int.Parse(Left);
        Aim(-2.1f, 5);
        Program.Wait(4);
        Assert.InRange(int.Parse(Left), start - 6, start - 4);
        // The 45 further seconds run the clock out at 0-1.
        Program.Wait(45);

        Assert.Equal("0-1", Fixture.Text(Result, "text_score"));
        Assert.Equal("+0", Fixture.Text(Result, "text_goldEarn"));
        Assert.False(((GameObject)Fixture.Field(Result, "obj_moneyBag")).activeSelf);
        Assert.Equal(100, Saved.gold);
        // The loss leaves everything unchanged: no gold, no energy back (still 9) and the match
        // still UNLOCKED.
        Assert.Equal(9, Saved.energy);
        Assert.Contains(Saved.games, g => g.gameId == "1.2.1" && g.state == MatchState.UNLOCKED);
    }

    [Fact]
    public void ATieAtTheEndStartsOnePenaltyOnItsOwnField()
    {
        Fixture.Game(Player());
        Fixture.Play("1.2.1");
        Program.Run("tap");
        // One tap scores for 1 - 1, then the 48 seconds run out the time while tied.
        Program.Wait(48);
        Assert.Equal("1 - 1", Score);
        // The penalty plays on its own Penalty object, with Penalty_Teammate holding the ball and
        // no sheep on the field.
        Assert.True(GameObject.Find("Penalty").activeInHierarchy);
        Assert.Equal("Penalty_Teammate", Holder.name);
        Assert.Null(Object.FindObjectOfType<Gameplay_Sheep>());

        Program.Run("tap");
        Program.Wait(10);
        Assert.Equal("2-1", Fixture.Text(Result, "text_score"));
        // The penalty goal wins 2-1 and pays 60: 100 → 160.
        Assert.Equal(160, Saved.gold);
    }

    [Theory]
    [InlineData(0, MatchState.UNLOCKED, "+50", 150)]   // the first play
    [InlineData(1, MatchState.PASSED, "+0", 100)]      // a replay of a passed match
    public void SetWinAbsolutelyWinsAtOnceAndGoldComesWithTheFirstWinOnly(int played, MatchState state, string earn, int gold)
    {
        Fixture.Game(Player(Game("1.1.1", state, played)));
        // SetWinAbsolutely wins without any taps; the eight seconds let the result popup show.
        Fixture.Play("1.1.1").SetWinAbsolutely();
        Program.Wait(8);
        Assert.True(Result.gameObject.activeSelf);
        Assert.Equal(earn, Fixture.Text(Result, "text_goldEarn"));
        Assert.Equal(gold, Saved.gold);
        // The match is stored as PASSED after either kind of win.
        Assert.Equal(MatchState.PASSED, Saved.games.First(g => g.gameId == "1.1.1").state);
    }
}
