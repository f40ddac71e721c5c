/*
 * Runs one match of the ball game from loading to result. LoadMatch or LoadTestMatch stores the
 * match data, builds the field, sets scores, resets the out rule and calls StartPlayingGame.
 * StartPlayingGame updates the profile and starts PauseForOneFrame, which plays the intro and
 * opens the first round. A round ends through EndRound, called directly or by the out rule's
 * time-out. EndRoundCour then either starts the next round or calls CalculateMatchInfo, which may
 * begin penalty mode before showing the result and saving rewards. The state, waitBall, ballLeft,
 * time and the two scores are shared across these coroutines, so the order of calls matters.
 */
using Flagball.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Gameplay : MonoBehaviour
{
    /// <summary>
    /// IDLE covers pauses and the gap between rounds, PLAYING a live round, and RESULT_ANIM the
    /// span of EndRoundCour; EndRound uses RESULT_ANIM to ignore repeated calls.
    /// </summary>
    public enum GameplayState
    {
        IDLE, PLAYING, RESULT_ANIM
    }

    #region Properties

    /// <summary>
    /// Awake replaces this reference with the first GameField found in the scene.
    /// </summary>
    [SerializeField]
    private GameField field;
    [SerializeField]
    private TextAsset testMap;
    [SerializeField]
    private Gameplay_Ball firstBall;
    [SerializeField]
    private Gameplay_Interaction interaction;
    [SerializeField]
    private GameplayEventAnims eventAnims;
    [SerializeField]
    private GameplayEffects effects;
    [SerializeField]
    private GameplayOutRule outRule;
    [SerializeField]
    private GameplayPhysics physics;

    public Camera cam;

    /// <summary>
    /// Set by LoadMatch or LoadTestMatch; InitMapScore, StartPlayingGame and every analytics call
    /// read it, so a load must come first.
    /// </summary>
    private MatchData matchData;
    /// <summary>
    /// Must be assigned through SetGameplayUI before a match loads, because InitMapScore and the
    /// coroutines call it without a null check.
    /// </summary>
    private IGameplayUI gameplayUI;

    [SerializeField]
    private GameplayState state;

    /// <summary>
    /// Seconds left in TIMED mode; Update lowers it by scaled delta time, so it stops while
    /// Time.timeScale is 0.
    /// </summary>
    [Header("Map Scores")]
    [SerializeField]
    private float time;
    [SerializeField]
    private GameplayMode mode;
    /// <summary>
    /// oppScore starts at the match's baseScore and acts as the target: a win needs myScore
    /// strictly greater, and equality leads to penalty mode.
    /// </summary>
    [SerializeField]
    private int myScore;
    [SerializeField]
    private int oppScore;

    /// <summary>
    /// Starts at baseBall - 1 because the ball in play is not counted. With baseBall 3 it starts at
    /// 2, EndRoundCour lowers it after each finished round, and after the third round it reaches -1
    /// and the result is calculated.
    /// </summary>
    [SerializeField]
    private int ballLeft;
    [SerializeField]
    private bool isPenaltyMode;

    /// <summary>
    /// ballUsed and playTime only feed analytics; playTime grows in Update while this component is
    /// enabled.
    /// </summary>
    private int ballUsed;
    private float playTime;
    /// <summary>
    /// Keeps the ball_use_to_win and time_use_to_win events to one report per match.
    /// </summary>
    private bool logAnalytics;

    /// <summary>
    /// Both flags are set in StartPlayingGame. They decide whether the free-item video is offered
    /// and whether a win pays gold.
    /// </summary>
    private bool isFirstTimePlayMatch;
    private bool isReplayMatch;

    #endregion

    #region Getter - Setter

    public Gameplay_Ball FirstBall
    {
        get
        {
            return firstBall;
        }
    }

    public GameplayState State
    {
        get
        {
            return state;
        }
    }

    #endregion

    #region Member Functions

    public void SetGameplayUI(IGameplayUI gameplayUI)
    {
        this.gameplayUI = gameplayUI;
    }

    [ContextMenu("Test load map")]
    private void TestLoadMap()
    {
        field.FakeLoadMap(testMap.text);
        field.SetFieldActive(true);

        StartPlayingGame();
    }

    public void LoadMatch(MatchData matchData)
    {
        // The map comes from the JSON in matchContent. The order matters: map, then scores and UI,
        // then a clean out rule, then the start sequence.
        this.matchData = matchData;
        testMap = matchData.matchInfo;
        field.LoadMap(JsonUtility.FromJson<MapData>(matchData.matchContent));
        field.SetFieldActive(true);

        InitMapScore();
        outRule.ResetRule();
        StartPlayingGame();
    }

    /// <summary>
    /// Same sequence as LoadMatch, except the map JSON is read from the matchInfo text asset.
    /// </summary>
    public void LoadTestMatch(MatchData matchData)
    {
        this.matchData = matchData;
        testMap = matchData.matchInfo;
        field.LoadMap(JsonUtility.FromJson<MapData>(testMap.text));
        field.SetFieldActive(true);

        InitMapScore();
        outRule.ResetRule();
        StartPlayingGame();
    }

    public void DeactiveField()
    {
        field.SetFieldActive(false);
    }

    /// <summary>
    /// Stops without playing a result. The large time value and isCountingTime = false keep Update
    /// from reaching the time &lt;= 0 branch that calls CalculateMatchInfo.
    /// </summary>
    public void EndGameWithoutEvent()
    {
        state = GameplayState.IDLE;

        outRule.ResetRule();
        time = 10000f;
        isCountingTime = false;

        DeactiveField();
    }

    /// <summary>
    /// Copies mode, time limit, target score and ball count from matchData and shows both flags. It
    /// shows only the ball counter in COUNTING mode and only the timer otherwise.
    /// </summary>
    private void InitMapScore()
    {
        mode = matchData.mode;
        time = matchData.baseTimeLimit;

        myScore = 0;
        oppScore = matchData.baseScore;

        ballLeft = matchData.baseBall - 1;

        FlagDataManager flagDatas = DataCenter.Instance.FlagDatas;
        Sprite mySprite = flagDatas.GetFlagSprite(Testing.GetProfile().flag, true);
        Sprite enemySprite = flagDatas.GetEnemyFlag(matchData.enemyId, true);

        gameplayUI.ShowMyFlag(mySprite);
        gameplayUI.ShowOppFlag(enemySprite);
        gameplayUI.ShowMode(mode);
        if (mode == GameplayMode.COUNTING)
        {
            gameplayUI.ShowBallLeft(ballLeft, matchData.baseBall);
        }
        else
        {
            gameplayUI.ShowTimer((int)time, matchData.baseTimeLimit);
        }
        gameplayUI.ShowScore(myScore, oppScore);
    }

    #endregion

    private void Awake()
    {
        field = FindObjectOfType<GameField>();

        // Subscribes here so an idle ball detected by the out rule always ends the round through
        // this class.
        outRule.OnTimeOut = OnTimeOut;
    }

    private void OnTimeOut()
    {
        // Each ball found is moved away and removed from waitBall. With one ball in play, waitBall
        // goes from 1 to 0, so EndRoundCour counts the ball and moves on.
        Gameplay_Ball[] existBalls = FindObjectsOfType<Gameplay_Ball>();
        for (int i = 0; i < existBalls.Length; i++)
        {
            RemoveBall(existBalls[i]);
            ModifyWaitBall(-1);
        }

        EndRound(false);

        ThirdPartySystem.Get<Analytics>().LogGameGraph(matchData.codeId, "ball_out", 1);
    }

    #region Game Function

    public void PauseGame()
    {
        // With Time.timeScale at 0, Update still runs but deltaTime is 0, so the timer and
        // playTime freeze.
        state = GameplayState.IDLE;

        // pause game
        Time.timeScale = 0;
        interaction.enable = false;
    }

    public void ResumeGame(bool hasAnim = true)
    {
        if (hasAnim)
        {
            // With the animation, the resume coroutine restores time scale, state and input after
            // the animation; without it they are restored at once.
            StartCoroutine(Resume());
        }
        else
        {
            Time.timeScale = 1f;
            state = GameplayState.PLAYING;
            interaction.enable = true;
        }
    }

    private IEnumerator Resume()
    {
        // play resume anim
        Gameplay_EventAnim_Resume evt = eventAnims.GetEvents<Gameplay_EventAnim_Resume>();

        evt.Show();
        while (!evt.IsDone)
        {
            yield return null;
        }

        Time.timeScale = 1f;
        state = GameplayState.PLAYING;
        interaction.enable = true;
    }

    public void RemoveBall(Gameplay_Ball ball)
    {
        // The ball is not destroyed or deactivated; it is moved 200 units up and stopped, out of
        // play.
        ball.transform.position += Vector3.up * 200f;
        ball.StopBall();
    }

    #region Life Loop

    public void StartPlayingGame()
    {
        // Re-enables this component, since CalculateMatchInfo disables it at the end of a match,
        // and resets the per-match penalty and extra-chance flags.
        enabled = true;
        isPenaltyMode = false;
        hasExtraChance = true;

        logAnalytics = false;
        physics.ResetCounter();
        physics.EnablePhysic(true);
        // ball
        firstBall = field.Pool.GetInstance<Gameplay_Ball>("ball");
        // The pooled ball is parked out of play until PauseForOneFrame activates it after the
        // intro animation.
        RemoveBall(firstBall);

        interaction.SetBall(firstBall);

        ClearEffects();

        ballUsed = 0;
        playTime = 0;
        state = GameplayState.IDLE;
        StartCoroutine(PauseForOneFrame());

        // check match state
        ProfileFunction profileFunc = FunctionCenter.Get<ProfileFunction>();
        profileFunc.Set(Testing.GetProfile());

        // reduce energy
        profileFunc.ReduceEnergy(1);

        // This check runs before IncreasePlayTime records the current play.
        isFirstTimePlayMatch = profileFunc.IsFirstTimePlayMatch(matchData.codeId);
        if (isFirstTimePlayMatch)
        {
            ThirdPartySystem.Get<Analytics>().LogGameGraph(matchData.codeId, "game_loaded_unique", 1);
            isReplayMatch = false;
        }
        else
        {
            // isReplayMatch is true only for a match played before and not yet PASSED. Such a win
            // later counts as a first win and pays gold.
            MatchState matchState = profileFunc.GetMatchState(matchData.codeId);
            if (matchState != MatchState.PASSED)
            {
                ThirdPartySystem.Get<Analytics>().LogGameGraph(matchData.codeId, "game_loaded_replay", 1);
                isReplayMatch = true;
            }
            else
            {
                isReplayMatch = false;
            }
        }

        profileFunc.IncreasePlayTime(matchData.codeId);

        // Set and Done bracket the profile edits made between them, the same pattern used by every
        // profile update in this class.
        profileFunc.Done();

        ThirdPartySystem.Get<Analytics>().LogScreen(string.Format("Gameplay_{0}", matchData.codeId), null);
        ThirdPartySystem.Get<Analytics>().LogGameGraph(matchData.codeId, "game_loaded_total", 1);
    }

    public void EndPlayingGame()
    {
        ClearEffects();
    }

    private void ClearEffects()
    {
        effects.ClearEffects();

        EffectDataManager efDatas = DataCenter.Instance.EffectDatas;
        for (int i = 0; i < efDatas.Datas.Count; i++)
        {
            efDatas.Datas[i].RemoveEffect();
        }
    }

    private IEnumerator PauseForOneFrame()
    {
        // Waits for the end of the frame before the intro plays. Input stays off until the intro
        // is done and one more frame has passed, and only then does the first round start.
        yield return new WaitForEndOfFrame();

        Gameplay_EventAnim_MatchStart evt = eventAnims.GetEvents<Gameplay_EventAnim_MatchStart>();

        evt.SetLevel(matchData);
        evt.Show();
        while (!evt.IsDone)
        {
            yield return null;
        }

        firstBall.gameObject.SetActive(true);

        yield return null;
        interaction.StartGame();

        StartNewRound();

        // tutorial
        PopupTutorial tutorialPopup = UISystem.ShowPopup<PopupTutorial>();
        // While tutorial_0.1 runs, items are hidden and a tap that clears the tutorial triggers
        // the shot.
        if (tutorialPopup.LoadTutorial("tutorial_0.1"))
        {
            PopupTutorial.OnClearTutorialCondition += PopupTutorial_OnClearTutorialCondition;
            gameplayUI.SetTutorialMode(true);

            gameplayUI.ShowItems(false);
        }
        else
        {
            gameplayUI.SetTutorialMode(false);
            gameplayUI.ShowItems(true);

            // show free item ball
            ProfileFunction profileFunction = FunctionCenter.Get<ProfileFunction>();
            profileFunction.Set(Testing.GetProfile());
            // The free-item video is offered only on a replay of a match not yet PASSED, after the
            // cooldown, and only when an ad is ready. The game stays paused during the dialog.
            if (!isFirstTimePlayMatch && profileFunction.GetMatchState(matchData.codeId) != MatchState.PASSED)
            {
                if (profileFunction.CanShowFreeVideo())
                {
                    VideoAds videoAds = ThirdPartySystem.Get<VideoAds>();
                    if (videoAds.IsAvailable())
                    {
                        PauseGame();
                        UISystem.ShowPopup<PopupWatchVideo>().ShowDialog("Extra Item", "Do you want to watch a video to get a bonus Item?", "gift", () =>
                        {
                            profileFunction.Set(Testing.GetProfile());
                            profileFunction.SetNextFreeVideoCooldown();
                            profileFunction.Done();

                            // Accepting starts the cooldown and grants the item. GetRandomItem
                            // resumes without animation, while both decline callbacks resume with
                            // it.
                            StartCoroutine(GetRandomItem());
                        }, () =>
                        {
                            ResumeGame();
                        }, () =>
                        {
                            ResumeGame();
                        });
                    }
                }
            }
        }
    }

    private IEnumerator GetRandomItem()
    {
        // create instance of event item
        yield return null;

        Gameplay_EventAnim_GetItem getItem = eventAnims.GetEvents<Gameplay_EventAnim_GetItem>();

        // randomize
        GameItemDataManager gi = DataCenter.Instance.GameItemDatas;
        List<GameItemData> itemList = gi.GetActiveItemsWithGameMode(mode);
        // Random.Range with int bounds excludes the upper bound, so each index from 0 to Count - 1
        // is equally likely.
        GameItemData gid = itemList[UnityEngine.Random.Range(0, itemList.Count)];

        getItem.SetIcon(gid.icon);
        getItem.SetItemName(gid.itemName);

        getItem.Show();

        while (!getItem.IsDone)
        {
            yield return null;
        }

        // give item
        ProfileFunction pf = FunctionCenter.Get<ProfileFunction>();
        pf.Set(Testing.GetProfile());
        // Adds one unit of the chosen item to the profile, then refreshes the item buttons so the
        // new count shows.
        pf.ModifyItem(gid.codeId, 1);
        pf.Done();

        gameplayUI.RefreshItemGraphics();

        Debug.Log("Get random Item " + gid.itemName);

        ResumeGame(false);
    }

    private void PopupTutorial_OnClearTutorialCondition(string obj)
    {
        // The handler removes itself first, so each subscription reacts to only one cleared
        // condition.
        PopupTutorial.OnClearTutorialCondition -= PopupTutorial_OnClearTutorialCondition;
        if (obj.Equals("tap"))
        {
            interaction.Shoot();
        }
    }

    public void TeammateReceiveBall(int id)
    {
        // Only teammate id 3 starts tutorial_0.2, which reuses the tap handler to shoot.
        if (id == 3)
        {
            PopupTutorial tutPop = UISystem.ShowPopup<PopupTutorial>();
            if (tutPop.LoadTutorial("tutorial_0.2"))
            {
                PopupTutorial.OnClearTutorialCondition += PopupTutorial_OnClearTutorialCondition;
            }
        }
    }

    #endregion

    #region Round Function

    public void StartNewRound()
    {
        // EvtBeginTurn fires before anything is reset.
        if (EvtBeginTurn != null)
        {
            EvtBeginTurn();
        }

        outRule.ResetRule();

        // Reuses the same pooled first ball each round and marks it as the default ball.
        firstBall.gameObject.SetActiveSelf(true);
        firstBall.isDefaultBall = true;

        // Counts balls still in play. ModifyWaitBall changes it, and EndRoundCour counts a ball
        // and starts the next round only when it is 0 or less.
        waitBall = 1;

        interaction.StartNewRound();

        // change animation to idle
        Gameplay_Teammate[] teammates = FindObjectsOfType<Gameplay_Teammate>();
        for (int i = 0; i < teammates.Length; i++)
        {
            teammates[i].PlayAnim_Idle();
        }

        Gameplay_Enemy[] enemies = FindObjectsOfType<Gameplay_Enemy>();
        for (int i = 0; i < enemies.Length; i++)
        {
            enemies[i].PlayAnim_Idle();
        }

        // Turns the match timer back on after AnimEvent turned it off at the end of the last
        // round.
        isCountingTime = true;

        state = GameplayState.PLAYING;
    }

    public void ModifyWaitBall(int modify)
    {
        waitBall += modify;
    }

    private int waitBall;

    private bool hasExtraChance;

    public void EndRound(bool isSuccess, float delayTime = 0f)
    {
        // The rule is reset before the guard, so a duplicate call still stops the idle clock but
        // starts no second coroutine.
        outRule.ResetRule();

        if (state == GameplayState.RESULT_ANIM) return;
        state = GameplayState.RESULT_ANIM;

        StartCoroutine(EndRoundCour(isSuccess, delayTime));
    }

    private void PopupTutorial_OnCompleteTutorial(string obj)
    {
        // Completing tutorial_0.3 unsubscribes, returns to the main panel and refills energy.
        if (obj.Equals("tutorial_0.3"))
        {
            PopupTutorial.OnCompleteTutorial -= PopupTutorial_OnCompleteTutorial;
            UISystem.OpenPanel<PanelMain>();

            ProfileFunction profileFn = FunctionCenter.Get<ProfileFunction>();
            profileFn.Set(Testing.GetProfile());
            profileFn.FillEnergy();
            profileFn.Done();
        }
    }
    #endregion

    #region Match Result
    public void SetWinAbsolutely()
    {
        // Adding 1000 makes myScore exceed oppScore, and zero balls and negative time mark the
        // match as over before the result runs.
        myScore += 1000;
        ballLeft = 0;
        time = -1f;

        StartCoroutine(CalculateMatchInfo());
    }

    [SerializeField]
    private bool isCountingTime;

    private IEnumerator CalculateMatchInfo()
    {
        // Stops every ball, removes the interaction ball and disables this component, so Update no
        // longer counts time.
        gameplayUI.ShowItems(false);
        Gameplay_Ball[] balls = FindObjectsOfType<Gameplay_Ball>();
        foreach (var ball in balls)
        {
            ball.StopBall();
        }
        interaction.RemoveBallIfExist();
        outRule.ResetRule();

        // The coroutine runs up to its first yield inside StartCoroutine, so Update's time <= 0
        // branch starts it once; the component is then off.
        enabled = false;

        // if score == enemy & not penalty mode yet -> begin penalty
        if (myScore == oppScore && !isPenaltyMode)
        {
            BeginPenaltyMode();
        }
        else
        {
            // A tie after penalties offers one extra chance; hasExtraChance is cleared first so it
            // is offered once per match. Yes clears isPenaltyMode, so the rerun starts another
            // penalty round. Either no choice reruns with the tie still in place and ends in a
            // loss.
            if (myScore == oppScore && hasExtraChance && isPenaltyMode)
            {
                hasExtraChance = false;
                PopupWatchVideo videoPop = UISystem.ShowPopup<PopupWatchVideo>();
                videoPop.ShowDialog(LocalizationManager.GetLocaleString("extra_chance"), LocalizationManager.GetLocaleString("ask_extra_penalty"), "ball", () =>
                {
                    // player said yes
                    isPenaltyMode = false;
                    StartCoroutine(CalculateMatchInfo());
                }, () =>
                {
                    // player said no 1
                    // continuing calculation
                    StartCoroutine(CalculateMatchInfo());
                }, () =>
                {
                    // player said no 2
                    // continuting calculation
                    StartCoroutine(CalculateMatchInfo());
                });
                yield break;
            }

            SoundManager.Instance.PlaySFX_EndMatch();

            // Realtime waits keep working even if the time scale is 0.
            yield return new WaitForSecondsRealtime(2);

            // if score greater than enemy
            bool isWin = myScore > oppScore;

            AnimEvent(isWin);

            if (isWin)
            {
                effects.SpawnEffect("firework", Vector3.zero);
            }

            // anim win/lose
            Gameplay_EventAnim_Result resultEvt = eventAnims.GetEvents<Gameplay_EventAnim_Result>();
            resultEvt.SetResult(isWin);
            resultEvt.SetScore(myScore, oppScore);
            resultEvt.Show();

            while (!resultEvt.IsDone)
            {
                yield return null;
            }

            ThirdPartySystem.Get<GoogleAdmob>().ShowIads();

            // update profile
            yield return new WaitForSecondsRealtime(1);

            ProfileFunction pf = FunctionCenter.Get<ProfileFunction>();
            Profile p = Testing.GetProfile();
            pf.Set(p);

            FlagDataManager flagDatas = DataCenter.Instance.FlagDatas;
            // show match result popup
            PopupMatchResult result = UISystem.ShowPopup<PopupMatchResult>();
            result.Show(isWin);
            result.ShowScore(myScore, oppScore);
            result.ShowMyTeamName(p.name);
            result.ShowOppTeamName(matchData.enemyId);
            result.ShowMyTeamFlag(flagDatas.GetFlagSprite(p.flag, true));
            result.ShowOppTeamFlag(flagDatas.GetEnemyFlag(matchData.enemyId, true));

            // Gold is shown only for a win on a first play or on a replay of an unpassed match.
            // With 100 gold and a reward of 50, the bag animates from 100 to 150.
            bool isFirstTimeWin = isWin && (isFirstTimePlayMatch || isReplayMatch);
            result.SetMatchId(matchData.codeId, isFirstTimeWin);
            if (isFirstTimeWin)
            {
                result.ShowAnimGainMoney(p.gold, p.gold + matchData.goldReward);
                result.ShowGoldEarn(matchData.goldReward);
            }
            else
            {
                result.HideMoneyBag();
                result.ShowGoldEarn(0);
            }

            SoundSystem.soundBGs.Stop();

            // if win, get new match
            if (isWin)
            {
                // Rewards and the energy refund are applied only on a win, before Done saves the
                // profile edits.
                pf.GetRewards(myScore, matchData);

                // gain energy
                pf.GainEnergy(1);
            }

            pf.Done();

            ThirdPartySystem.Get<Analytics>().LogGameResult(matchData.codeId, isWin ? "win" : "lose");
            ThirdPartySystem.Get<Analytics>().LogGameGraph(matchData.codeId, isWin ? "win" : "lose", 1);

            if (isWin)
            {
                ThirdPartySystem.Get<Analytics>().LogGameGraph(matchData.codeId, "final_win_score", myScore);
                ThirdPartySystem.Get<Analytics>().LogGameGraph(matchData.codeId, "final_win_time", (int)playTime);
            }
            else
            {
                ThirdPartySystem.Get<Analytics>().LogGameGraph(matchData.codeId, "final_lose_score", myScore);
                ThirdPartySystem.Get<Analytics>().LogGameGraph(matchData.codeId, "final_lose_time", (int)playTime);
            }
        }
    }

    private IEnumerator PenaltyModeCour()
    {
        Gameplay_EventAnim_Penalty penalty = eventAnims.GetEvents<Gameplay_EventAnim_Penalty>();
        penalty.Show();
        // The flag is set before the animation finishes, so a later tie is treated as a tie after
        // penalties.
        isPenaltyMode = true;
        field.SetupPenaltyMode();

        while (!penalty.IsDone)
        {
            yield return null;
        }

        // relocate ball
        firstBall.RelocateBallParent();
        firstBall.gameObject.SetActiveSelf(true);

        Gameplay_FirstTeammate teammate = FindObjectOfType<Gameplay_FirstTeammate>();
        teammate.PlayAnim_Idle();
        teammate.GetComponent<Gameplay_Attribute_AutoRotate>().ResetAttribute();

        Gameplay_GoalKeeper goalkeeper = FindObjectOfType<Gameplay_GoalKeeper>();
        goalkeeper.PlayAnim_Idle();
        goalkeeper.GetComponent<Gameplay_Attribute_Move>().ResetAttribute();

        interaction.StartGame();
        interaction.StartNewRound();

        SoundManager.Instance.PlaySFX_StartPenaltyMode();
    }

    private void BeginPenaltyMode()
    {
        SoundManager.Instance.PlaySFX_TurnPenaltyMode();
        StartCoroutine(PenaltyModeCour());
        // Items are hidden for the penalty round.
        gameplayUI.ShowItems(false);
    }

    #endregion

    #region Anim Event

    /// <summary>
    /// EvtEndTurn receives the round's success flag after the end animations start; EvtBeginTurn
    /// fires at the start of each round.
    /// </summary>
    public event Action<bool> EvtEndTurn;
    public event Action EvtBeginTurn;

    /// <summary>
    /// On a player success teammates cheer and enemies look sad. It also stops the match timer.
    /// </summary>
    private void AnimEvent(bool isSuccess)
    {
        isCountingTime = false;

        Gameplay_Teammate[] teammates = FindObjectsOfType<Gameplay_Teammate>();
        if (isSuccess)
        {
            for (int i = 0; i < teammates.Length; i++)
            {
                teammates[i].PlayAnim_Happy();
            }

            SoundManager.Instance.PlaySFX_EarnScore();
        }
        else
        {
            for (int i = 0; i < teammates.Length; i++)
            {
                teammates[i].PlayAnim_Sad();
            }

            SoundManager.Instance.PlaySFX_MissScore();
        }

        Gameplay_Enemy[] enemies = FindObjectsOfType<Gameplay_Enemy>();
        if (isSuccess)
        {
            for (int i = 0; i < enemies.Length; i++)
            {
                enemies[i].PlayAnim_Sad();
            }
        }
        else
        {
            for (int i = 0; i < enemies.Length; i++)
            {
                enemies[i].PlayAnim_Happy();
            }
        }
    }

    #region End Round Function

    private IEnumerator EndRoundCour(bool isSuccess, float delayTime)
    {
        // Physics is switched off for the result animation. It is switched back on at the end of
        // this coroutine; the tutorial_0.3 branch exits before that point.
        physics.EnablePhysic(false);

        if (delayTime > 0)
        {
            yield return new WaitForSecondsRealtime(delayTime);
        }

        AnimEvent(isSuccess);

        if (EvtEndTurn != null)
        {
            EvtEndTurn(isSuccess);
        }

        if (isSuccess)
        {
            Gameplay_EventAnim_Goal goalAnim = eventAnims.GetEvents<Gameplay_EventAnim_Goal>();

            // The goal is added before the animation, so the score UI and the animation both show
            // the new score.
            myScore++;
            gameplayUI.ShowScore(myScore, oppScore);

            goalAnim.SetScore(myScore, oppScore);
            goalAnim.Show();

            while (!goalAnim.IsDone)
            {
                yield return null;
            }

            state = GameplayState.IDLE;
        }
        else
        {
            Gameplay_EventAnim_Fail failAnim = eventAnims.GetEvents<Gameplay_EventAnim_Fail>();
            failAnim.Show();

            while (!failAnim.IsDone)
            {
                yield return null;
            }


            state = GameplayState.IDLE;
        }

        // has tutroial?
        PopupTutorial tutPop = UISystem.ShowPopup<PopupTutorial>();
        // When tutorial_0.3 loads, the coroutine ends here and neither a new round nor a result
        // follows.
        if (tutPop.LoadTutorial("tutorial_0.3"))
        {
            PopupTutorial.OnCompleteTutorial += PopupTutorial_OnCompleteTutorial;
            yield break;
        }
        else
        {
            // In COUNTING mode, a ball is counted as used only when no balls are left in play
            // (waitBall 0 or less).
            if (mode == GameplayMode.COUNTING)
            {
                // counting mode
                if (waitBall <= 0)
                {
                    ballLeft -= 1;
                    ballUsed++;

                    // Logs once, the first time myScore exceeds the match's baseScore.
                    if (myScore > matchData.baseScore && !logAnalytics)
                    {
                        logAnalytics = true;
                        ThirdPartySystem.Get<Analytics>().LogGameGraph(matchData.codeId, "ball_use_to_win", ballUsed);
                        ThirdPartySystem.Get<Analytics>().LogGameGraph(matchData.codeId, "time_use_to_win", (int)playTime);
                    }
                }

                // A ballLeft of 0 still allows one more round; only -1 or less ends the match.
                if (ballLeft >= 0)
                {
                    gameplayUI.ShowBallLeft(ballLeft, matchData.baseBall);

                    if (waitBall <= 0)
                    {
                        StartNewRound();
                    }
                    else
                    {
                        // change animation to idle
                        Gameplay_Teammate[] teammates = FindObjectsOfType<Gameplay_Teammate>();
                        for (int i = 0; i < teammates.Length; i++)
                        {
                            teammates[i].PlayAnim_Idle();
                        }

                        Gameplay_Enemy[] enemies = FindObjectsOfType<Gameplay_Enemy>();
                        for (int i = 0; i < enemies.Length; i++)
                        {
                            enemies[i].PlayAnim_Idle();
                        }
                    }
                }
                else
                {
                    // complete game
                    yield return CalculateMatchInfo();
                }
            }
            else
            {
                // timed mode
                if (time > 0)
                {
                    if (waitBall <= 0)
                    {
                        StartNewRound();

                        if (myScore > matchData.baseScore && !logAnalytics)
                        {
                            logAnalytics = true;
                            ThirdPartySystem.Get<Analytics>().LogGameGraph(matchData.codeId, "ball_use_to_win", ballUsed);
                            ThirdPartySystem.Get<Analytics>().LogGameGraph(matchData.codeId, "time_use_to_win", (int)playTime);
                        }
                    }
                    else
                    {
                        // change animation to idle
                        Gameplay_Teammate[] teammates = FindObjectsOfType<Gameplay_Teammate>();
                        for (int i = 0; i < teammates.Length; i++)
                        {
                            teammates[i].PlayAnim_Idle();
                        }

                        Gameplay_Enemy[] enemies = FindObjectsOfType<Gameplay_Enemy>();
                        for (int i = 0; i < enemies.Length; i++)
                        {
                            enemies[i].PlayAnim_Idle();
                        }
                    }
                }
                else
                {
                    // time out
                    yield return CalculateMatchInfo();
                }
            }
        }

        physics.EnablePhysic(true);
    }

    #endregion

    #endregion

    #endregion

    #region Fetch Function

    /// <summary>
    /// Fetch all teammates in list.
    /// All previous data in the list will be removed.
    /// </summary>
    /// <param name="fetchList"></param>
    public void GetAllTeammates(List<Gameplay_Teammate> fetchList)
    {
        fetchList.Clear();
        fetchList.AddRange(FindObjectsOfType<Gameplay_Teammate>());
    }

    #endregion

    #region Updates

    // Update is called once per frame
    void Update()
    {
        // Counts down only in TIMED mode and only between StartNewRound and the next AnimEvent.
        // Crossing 0 starts CalculateMatchInfo once, because it disables this component.
        if (mode == GameplayMode.TIMED && isCountingTime)
        {
            time -= Time.deltaTime;
            gameplayUI.ShowTimer((int)time, matchData.baseTimeLimit);

            if (time <= 0)
            {
                // out of time
                StartCoroutine(CalculateMatchInfo());
            }
        }

        // Scaled delta time, so paused periods are not added to playTime.
        playTime += Time.deltaTime;
    }

    #endregion

    #region Effect

    public void ApplyEffect(string effectId)
    {
        // An unknown effect id is ignored.
        EffectData ed = DataCenter.Instance.EffectDatas.Get(effectId);
        if (ed != null)
        {
            StartCoroutine(PlayingEffect(ed));
        }
    }

    public bool ApplyItemEffect(GameItemData itemData)
    {
        // Returns false without logging when the item's effect id is not found, so the caller can
        // tell the item was not used.
        EffectData ed = DataCenter.Instance.EffectDatas.Get(itemData.effect);
        if (ed != null)
        {
            StartCoroutine(PlayingEffect(ed));
            ThirdPartySystem.Get<Analytics>().LogGameGraph(matchData.codeId, string.Format("use_{0}", itemData.codeId), 1);
            return true;
        }

        return false;
    }

    private IEnumerator PlayingEffect(EffectData effect)
    {
        // Input and time are frozen while the effect runs. The previous time scale is saved and
        // restored, so a game paused before the effect stays paused.
        UISystem.EnableInteraction(false);
        interaction.enable = false;
        float savedTimeScale = Time.timeScale;
        Time.timeScale = 0;

        Gameplay_EventAnim_ShowEffect eff = eventAnims.GetEvents<Gameplay_EventAnim_ShowEffect>();
        eff.SetIcon(effect.icon);
        eff.SetCaptionText(effect.captionText);
        eff.Show();

        while (!eff.IsDone)
        {
            yield return null;
        }

        // ApplyEffect runs after the caption animation, and input returns only when the effect's
        // own routine finishes.
        effect.ApplyEffect();
        yield return effect.EffectRoutine();

        interaction.enable = true;

        UISystem.EnableInteraction(true);
        Time.timeScale = savedTimeScale;
    }

    public void AddExtraBall(int count)
    {
        // Ignored outside COUNTING mode.
        if (mode == GameplayMode.COUNTING)
        {
            ballLeft += count;
            gameplayUI.ShowBallLeft(ballLeft, matchData.baseBall);
        }
    }

    public void AddExtraTime(int seconds)
    {
        // Ignored outside TIMED mode; the timer is shown in whole seconds.
        if (mode == GameplayMode.TIMED)
        {
            time += seconds;
            gameplayUI.ShowTimer((int)time, matchData.baseTimeLimit);
        }
    }

    #endregion
}
