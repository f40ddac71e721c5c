/*
 * Lets the player browse leagues and their match lists by difficulty. ShowLeague fills the header
 * and the next/previous button states and stores the league id. ShowDifficulty then rebuilds the
 * pooled match rows for that stored id, so ShowLeague must run first. ShowLastProgressLeague asks
 * ProfileFunction for the latest progress to choose a difficulty and a scroll position, and the
 * difficulty toggles repeat that lookup for the chosen difficulty. While the popup is open,
 * tutorial events open a fixed match preview or chain to the next tutorial step.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupSelectLevel : UIPopup
{
    [SerializeField]
    private TextMeshProUGUI text_leagueName;
    [SerializeField]
    private TextMeshProUGUI text_star;
    [SerializeField]
    private Image img_leagueIcon;
    [SerializeField]
    private Button btn_NextLeague;
    [SerializeField]
    private Button btn_PreviousLeague;


    [System.Serializable]
    private class MatchInfoPool : GenericPool<PopupSelectLevel_MatchInfo> { }

    [SerializeField]
    private MatchInfoPool pool;

    [SerializeField]
    private PopupSelectLevel_DifficultyGroup difficultyGroup;

    [SerializeField]
    private ScrollRect rect_match;

    /// <summary>
    /// Normalized scroll position applied after ShowDifficulty rebuilds the list; it is set from
    /// profile progress in ShowLastProgressLeague and otherwise keeps its last value.
    /// </summary>
    private float rect_verticalPos;

    /// <summary>
    /// Stored by ShowLeague and read by ShowDifficulty, ShowCurrentLeagueWithDifficulty and the
    /// next/previous buttons.
    /// </summary>
    private int leagueInternalId;

    protected override void OnInit()
    {
        // Subscribed once at init rather than on each open, so toggle changes are handled for the
        // popup's whole lifetime.
        difficultyGroup.onSelectToggle += ShowCurrentLeagueWithDifficulty;
    }

    public override void OnPreOpen()
    {
        PopupTutorial.OnCompleteTutorial += PopupTutorial_OnCompleteTutorial;
        PopupTutorial.OnClearTutorialCondition += PopupTutorial_OnClearTutorialCondition;
    }

    private void PopupTutorial_OnClearTutorialCondition(string obj)
    {
        // Clearing the tutorial's "play_1.1.1" condition opens the preview for match internal id
        // 1.
        if (obj.Equals("play_1.1.1")) {
            UISystem.ShowPopup<PopupPreviewMatch>().SetData(1);
        }
    }

    private void PopupTutorial_OnCompleteTutorial(string obj)
    {
        if (obj.Equals("tutorial_1.2"))
        {
            UISystem.ShowPopup<PopupTutorial>().LoadTutorial("tutorial_1.3");
        }
    }

    public override void OnPreClose()
    {
        PopupTutorial.OnCompleteTutorial -= PopupTutorial_OnCompleteTutorial;
        PopupTutorial.OnClearTutorialCondition -= PopupTutorial_OnClearTutorialCondition;
    }

    public void ShowLeagueName(string name)
    {
        text_leagueName.text = name;
    }

    public void ShowLeagueStar(int current, int max)
    {
        // D2 pads to two digits, so 3 of 12 stars shows "03/12".
        text_star.text = string.Format("{0:D2}/{1:D2}", current, max);
    }
    
    public void ShowLeagueIcon(Sprite icon)
    {
        img_leagueIcon.sprite = icon;
    }

    public void EnableNextButton(bool enable)
    {
        btn_NextLeague.interactable = enable;
    }

    public void EnablePreviousButton(bool enable)
    {
        btn_PreviousLeague.interactable = enable;
    }

    public void ShowLeague(int leagueInternalId)
    {
        var leagueDataMng = DataCenter.Instance.LeagueDatas;
        ShowLeague(leagueDataMng.GetLeague(leagueInternalId));
    }

    /// <summary>
    /// The ProfileFunction is bound to the profile before the icon lookup and released with Done
    /// afterwards; the button states come from whether LeagueDatas reports an adjacent league.
    /// </summary>
    public void ShowLeague(LeagueData league)
    {
        leagueInternalId = league.id;

        var function = FunctionCenter.Get<ProfileFunction>();
        function.Set(Testing.GetProfile());
        
        var leagueIcon = DataCenter.Instance.FlagDatas.GetLeagueFlag(league.leagueIcon, true);

        ShowLeagueName(league.leagueName);
        ShowLeagueIcon(leagueIcon);

        function.Done();

        var lm = DataCenter.Instance.LeagueDatas;

        EnableNextButton(lm.HasNextLeague(league.id,true));
        EnablePreviousButton(lm.HasPreviousLeague(league.id,true));
    }
    
    public void ShowCurrentLeagueWithDifficulty(int difficulty)
    {
        // Toggle handler: keeps the current league and scrolls to the latest progress for the
        // chosen difficulty.
        ShowLastProgressLeague(DataCenter.Instance.LeagueDatas.Get(leagueInternalId), difficulty);
    }

    public void ShowDifficulty(int difficulty)
    {
        
        Debug.Log(difficulty);
        difficultyGroup.ActiveToggle(difficulty, false);

        
        // The scroll content is hidden while the pool is cleared and refilled, then shown again
        // and scrolled to rect_verticalPos.
        BaseExtension.SetActiveSelf(rect_match.gameObject, false);
        pool.ClearPool();
        LeagueDataManager chapterDM = DataCenter.Instance.LeagueDatas;

        LeagueData league = chapterDM.Get(
            leagueInternalId
            );

        FlagDataManager flagDM = DataCenter.Instance.FlagDatas;
        Profile profile = Testing.GetProfile();
        ProfileFunction pf = FunctionCenter.Get<ProfileFunction>();

        pf.Set(profile);
        var myFlag = flagDM.GetFlagSprite(profile.flag, true);

        // The same difficulty value also picks each row's background in SetDifficulty.
        var matches = league.GetMatches(difficulty);

        for (int i = 0; i < matches.Length; i++)
        {
            var state = pf.GetMatchState(matches[i].codeId);

            var matchInfo = pool.GetInstance();
            matchInfo.SetMatchName(matches[i].matchName);
            matchInfo.SetGoldReward(matches[i].goldReward);

            matchInfo.SetMatchData(matches[i].id);
            matchInfo.SetMatchState(state);
            matchInfo.SetMyFlag(myFlag);
            matchInfo.SetOppFlag(flagDM.GetEnemyFlag(matches[i].enemyId, true));
            matchInfo.SetDifficulty(difficulty);

            // Only passed matches show a score: the player's score against the match's baseScore.
            if (state == MatchState.PASSED)
            {
                var matchScore = pf.GetMatchScore(matches[i].codeId);
                matchInfo.SetScore(matchScore, matches[i].baseScore);
            }
        }
        // Done is called once, after every row has read its state and score.
        pf.Done();

        BaseExtension.SetActiveSelf(rect_match.gameObject, true);

        rect_match.verticalNormalizedPosition = rect_verticalPos;
    }
    /// <summary>
    /// Unlike the overload below, the difficulty here comes from the league's own lookup of the
    /// latest match id.
    /// </summary>
    public void ShowLastProgressLeague(LeagueData ld)
    {
        var pf = FunctionCenter.Get<ProfileFunction>();
        pf.Set(Testing.GetProfile());
        var posPercent = 0f;
        var match_id = pf.GetLatestLeagueProgress(ld.codeId, out posPercent);
        // Progress is inverted because the scroll view's 1 is the top: progress 0.25 gives
        // position 0.75.
        rect_verticalPos = 1f - posPercent;
        int diff = ld.GetMatchDifficulty(match_id);
        ShowMatchSelectionWithMatchId(ld, match_id,diff);
        pf.Done();
    }

    public void ShowLastProgressLeague(LeagueData ld,int difficulty)
    {
        var pf = FunctionCenter.Get<ProfileFunction>();
        pf.Set(Testing.GetProfile());
        var posPercent = 0f;
        var match_id = pf.GetLatestLeagueProgress(ld.codeId,difficulty, out posPercent);
        rect_verticalPos = 1f - posPercent;
        ShowMatchSelectionWithMatchId(ld, match_id,difficulty);
        pf.Done();
    }
    /// <summary>
    /// Shows the league header first, because ShowDifficulty reads the league id that ShowLeague
    /// stores.
    /// </summary>
    public void ShowMatchSelectionWithMatchId(
        LeagueData ld,
        string match_id,int difficulty)
    {
        ShowLeague(ld);
        ShowDifficulty(difficulty);
    }

    /// <summary>
    /// Locked leagues are ignored. An unlocked one opens at difficulty 0, and the scroll position
    /// carries over from before.
    /// </summary>
    public void NextLeague() {
        var league = DataCenter.Instance.LeagueDatas.GetNextLeague(leagueInternalId);
        if (league.isUnlock)
        {
            ShowLeague(league);
            ShowDifficulty(0);
        }
    }

    public void PreviousLeague() {
        var league = DataCenter.Instance.LeagueDatas.GetPreviousLeague(leagueInternalId);
        if (league.isUnlock)
        {
            ShowLeague(league);
            ShowDifficulty(0);
        } 
    }
}
