/*
 * Drives the main menu: it shows one league at a time with its name, icon, star text and open
 * difficulties, and lets the player step between leagues or open level selection. After opening,
 * it shows the profile's latest league and, a frame later, starts the tutorial flow, which plays
 * the tutorial match first when the first tutorial is due. That flow subscribes to tutorial
 * events, and OnPreClose removes them. Other panels return here through ShowMatchData, which opens
 * level selection with a match preview on top.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;
using Flagball.Analytics;
using System;

public class PanelMain : UIPanel
{
    [SerializeField] TextMeshProUGUI text_star;
    [SerializeField] TextMeshProUGUI text_leagueName;
    [SerializeField] Button button_league;

    [SerializeField] GameObject obj_commingSoon;
    [SerializeField] Image img_leagueIcon;
    [SerializeField] Button btn_next;
    [SerializeField] Button btn_previous;

    [SerializeField] Button btn_normal;
    [SerializeField] Button btn_hard;
    [SerializeField] Button btn_insane;


    /// <summary>
    /// Id of the league on screen; EnterGameMode, PlayLastestProgress and league stepping all read
    /// it.
    /// </summary>
    int leagueInternalId;

    protected override void OnInit()
    {

    }

    void ToggleGroup_onSelectToggle(int obj)
    {

    }

    public void ShowStar(int current, int max)
    {
        // Both numbers are padded to two digits, so 3 of 12 shows as 03/12.
        text_star.text = string.Format("{0:D2}/{1:D2}", current, max);
    }

    public void ShowLeagueName(string name)
    {
        text_leagueName.text = name;
    }

    public void ShowLeagueIcon(Sprite sprite, bool isUnlock)
    {
        img_leagueIcon.sprite = sprite;
        // Native size is applied after the sprite is set, so the image takes that sprite's size.
        img_leagueIcon.SetNativeSize();
        // The coming-soon overlay shows only for locked leagues.
        obj_commingSoon.SetActiveSelf(!isUnlock);
    }

    public void EnableNextButton(bool enable)
    {
        btn_next.interactable = enable;
    }
    public void EnablePreviousButton(bool enable)
    {
        btn_previous.interactable = enable;
    }

    public override void OnPostOpen()
    {
        ProfileFunction pf = FunctionCenter.Get<ProfileFunction>();
        pf.Set(Testing.GetProfile());
        string leagueId = pf.GetLatestLeagueId();
        LeagueData leagueData = DataCenter.Instance.LeagueDatas.GetLeague(leagueId);

        ShowLeague(leagueData);
        StartCoroutine(WaitTutorial());
       
    }

    IEnumerator WaitTutorial()
    {
        // Waits one frame before the tutorial popup is shown.
        yield return null;

        PopupTutorial.OnCompleteTutorial += PopupTutorial_OnCompleteTutorial;
        PopupTutorial.OnClearTutorialCondition += PopupTutorial_OnClearTutorialCondition;
        var tutorialPopup = UISystem.ShowPopup<PopupTutorial>();

        ProfileFunction pf = FunctionCenter.Get<ProfileFunction>();
        pf.Set(Testing.GetProfile());
        // If the first tutorial is due and the tutorial match exists, the gameplay panel opens
        // with it and the rest is skipped; otherwise tutorial_1.1 is loaded.
        if (pf.CanShowTutorial("tutorial_0.0"))
        {
            tutorialPopup.LoadTutorial("tutorial_0.0");
            var matchData = DataCenter.Instance.MatchDatas.Get("tutorial");
            Debug.LogError(matchData == null);
            if (matchData != null)
            {
                UISystem.OpenPanel<PanelGameplay>().SetMatchData(matchData);
                yield break;
            }
        }
        
        tutorialPopup.LoadTutorial("tutorial_1.1");

    }

    public override void OnPreClose()
    {
        base.OnPreClose();
        // Removes the handlers added in WaitTutorial, so they do not run while this panel is
        // closed.
        PopupTutorial.OnCompleteTutorial -= PopupTutorial_OnCompleteTutorial;
        PopupTutorial.OnClearTutorialCondition -= PopupTutorial_OnClearTutorialCondition;
    }

    void PopupTutorial_OnClearTutorialCondition(string obj)
    {
        // Clearing the select_chapter condition opens level selection at difficulty 0.
        if (obj.Equals("select_chapter"))
        {
            EnterGameMode(0);
        }
    }

    void PopupTutorial_OnCompleteTutorial(string obj)
    {   
        if (obj.Equals("tutorial_1.0"))
        {
        }
        // Finishing tutorial_1.1 shows tutorial_1.2 next.
        if (obj.Equals("tutorial_1.1"))
        {
            UISystem.ShowPopup<PopupTutorial>().LoadTutorial("tutorial_1.2");
        }
    }

    public void ShowLeague(LeagueData leagueData)
    {
        leagueInternalId = leagueData.id;
        ProfileFunction pf = FunctionCenter.Get<ProfileFunction>();
        pf.Set(Testing.GetProfile());

        Sprite leagueIcon = DataCenter.Instance.FlagDatas.GetLeagueFlag(leagueData.leagueIcon, true);
        ShowLeagueName(leagueData.leagueName);
        ShowLeagueIcon(leagueIcon, leagueData.isUnlock);
        button_league.interactable = leagueData.isUnlock;

        // A difficulty opens when the first match in its list is not LOCKED, so each list must
        // hold at least one match.
        bool normalIsUnlock = pf.GetMatchState(leagueData.normalMatches[0].codeId) != MatchState.LOCKED;
        bool hardIsUnlock = pf.GetMatchState(leagueData.hardMatches[0].codeId) != MatchState.LOCKED;
        bool insaneIsUnlock = pf.GetMatchState(leagueData.insaneMatches[0].codeId) != MatchState.LOCKED;

        btn_normal.interactable = normalIsUnlock;
        btn_hard.interactable = hardIsUnlock;
        btn_insane.interactable = insaneIsUnlock;
        pf.Done();

        LeagueDataManager leagueDataMng = DataCenter.Instance.LeagueDatas;
        // League stepping buttons follow whether a neighbouring league exists on each side.
        EnableNextButton(leagueDataMng.HasNextLeague(leagueData.id));
        EnablePreviousButton(leagueDataMng.HasPreviousLeague(leagueData.id));
    }

    public void ShowDifficult(int difficulty)
    {

    }

    public void EnterGameMode(int difficulty)
    {
        PopupSelectLevel popup = UISystem.ShowPopup<PopupSelectLevel>();
        popup.ShowLeague(leagueInternalId);

        LeagueData leagueData = DataCenter.Instance.LeagueDatas.Get(leagueInternalId);
        // Level selection opens at the league's last progress for the given difficulty.
        popup.ShowLastProgressLeague(leagueData, difficulty);

    }

    public void PlayLastestProgress()
    {
        PopupSelectLevel popup = UISystem.ShowPopup<PopupSelectLevel>();
        LeagueData leagueData = DataCenter.Instance.LeagueDatas.Get(leagueInternalId);
        popup.ShowLastProgressLeague(leagueData);
    }

    public void NextLeague()
    {
        LeagueData next = DataCenter.Instance.LeagueDatas.GetNextLeague(leagueInternalId);
        ShowLeague(next);
    }

    public void PreviousLeague()
    {
        LeagueData prev = DataCenter.Instance.LeagueDatas.GetPreviousLeague(leagueInternalId);
        ShowLeague(prev);
    }

    public override void OnPreOpen()
    {
        SoundManager.Instance.PlayBG_MainMenu();
    }

    public void ShowMatchData(MatchData matchData)
    {
        // Level selection opens first, so the match preview popup sits above it.
        UISystem.ShowPopup<PopupSelectLevel>();
        UISystem.ShowPopup<PopupPreviewMatch>().SetData(matchData);
    }

    public override void OnPhysicButtonDown()
    {
        // The back button asks before quitting; the cancel option passes no callback.
        UISystem.ShowPopup<PopupOptions>().ShowDialog(LocalizationManager.GetLocaleString("quit"), LocalizationManager.GetLocaleString("ask_quit"), delegate
        {
            Application.Quit();
        }, null, "Ok", "Cancel");
    }

}
