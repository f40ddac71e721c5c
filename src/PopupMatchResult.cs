/*
 * Runs the result screen shown after a match. Show switches between the win and lose objects and
 * empties the coin pool, and the Show* setters fill in names, flags, score and gold earned.
 * ShowAnimGainMoney launches ten pooled coin animations and counts the gold total up from current
 * to target while input is disabled. It then starts a tutorial if this is a first win on a match
 * that ends its league, and otherwise re-enables input. The buttons close the popup and go to the
 * next match, home, a retry, the rating page, or a Facebook share of a screenshot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class PopupMatchResult : UIPopup
{
    [SerializeField] private TextMeshProUGUI text_myTeamName;
    [SerializeField] private TextMeshProUGUI text_oppTeamName;
    [SerializeField] private Image img_myTeamFlag;
    [SerializeField] private Image img_oppTeamFlag;

    [SerializeField] private TextMeshProUGUI text_score;
    [SerializeField] private TextMeshProUGUI text_goldEarn;

    [Header("Win")]
    [SerializeField] private GameObject[] objs_win;
    private int currentGold;
    private int targetGold;

    [SerializeField] float delaySpawnGold;

    [SerializeField] float delayEarnMoneyTime;
    [SerializeField] float earnMoneyTimeTotal;
    [SerializeField] PopupMatchResult_GoldPool poolGolds;
    [SerializeField] TextMeshProUGUI text_totalGold;
    [SerializeField] GameObject obj_moneyBag;
    [SerializeField] Camera cam;
    [SerializeField] RenderTexture rdr;
    [SerializeField] string rateURL;


    [Serializable]
    class PopupMatchResult_GoldPool : GenericPool<PopupMatchResult_Gold> { }


    [Header("Lose")]
    [SerializeField] private GameObject[] objs_lose;
    private string matchId;
    /// <summary>
    /// Set together with matchId by SetMatchId, and read only after the gold count has finished.
    /// </summary>
    private bool isFirstTimeWin;

    public void Show(bool isWin)
    {
        for(int i=0;i<objs_win.Length;i++)
        {
            objs_win[i].SetActiveSelf(isWin);
        }

        for(int i=0;i<objs_lose.Length;i++)
        {
            objs_lose[i].SetActiveSelf(!isWin);
        }

        poolGolds.ClearPool();
    }

    public void ShowScore(int myScore, int oppScore)
    {
        text_score.text = string.Format("{0}-{1}", myScore, oppScore);
    }

    public void ShowGoldEarn(int goldEarn)
    {
        text_goldEarn.text = string.Format("+{0}", goldEarn);
    }

    public void ShowMyTeamName(string name)
    {
        text_myTeamName.text = name;
    }

    public void ShowOppTeamName(string name)
    {
        text_oppTeamName.text = name;
    }

    public void ShowMyTeamFlag(Sprite spr)
    {
        img_myTeamFlag.sprite = spr;
    }

    public void ShowOppTeamFlag(Sprite spr)
    {
        img_oppTeamFlag.sprite = spr;
    }

    public void SetMatchId(string matchId, bool isFirstTimeWin)
    {
        this.matchId = matchId;
        this.isFirstTimeWin = isFirstTimeWin;
    }

    public void ShowAnimGainMoney(int currentGold, int targetGold)
    {
        // Ten coins are spawned, each starting delaySpawnGold later than the one before, so with
        // 0.1 the coin at index 5 starts at 0.5 s.
        for (int i=0;i<10;i++)
        {
            var g = poolGolds.GetInstance();
            g.transform.localPosition = Vector3.zero;
            g.PlayAnim(delaySpawnGold * i);
        }
        this.currentGold = currentGold;
        this.targetGold = targetGold;
        obj_moneyBag.SetActiveSelf(true);
        StartCoroutine(EarnMoneyAnim());
    }

    public void HideMoneyBag()
    {
        obj_moneyBag.SetActiveSelf(false);
    }

    private IEnumerator EarnMoneyAnim()
    {
        text_totalGold.text = currentGold.ToString();
        // Input stays off for the whole count, and each branch at the end turns it back on.
        UISystem.EnableInteraction(false);
        yield return new WaitForSecondsRealtime(delayEarnMoneyTime);
        float timer = earnMoneyTimeTotal;
        float gold = currentGold;
        while (timer > 0)
        {
            timer -= Time.unscaledDeltaTime;
            // The fraction 1 - timer/earnMoneyTimeTotal runs from 0 to 1. Counting from 100 to 200
            // over 2 s, the display shows 125 after 0.5 s, truncated to a whole number.
            gold = Mathf.Lerp(currentGold, targetGold, 1 - timer / earnMoneyTimeTotal);
            text_totalGold.text = ((int)gold).ToString();
            yield return null;
        }
        // Setting the exact target also covers an earnMoneyTimeTotal of zero, where the loop never
        // runs.
        text_totalGold.text = targetGold.ToString();

        var pf = FunctionCenter.Get<ProfileFunction>();
        pf.Set(Testing.GetProfile());

        if (isFirstTimeWin && pf.IsThisMatchEndOfLeague(matchId))
        {
            // tutorial guide
            yield return new WaitForSecondsRealtime(0.5f);
            UISystem.EnableInteraction(true);
            // The handler is attached before the tutorial is shown. It removes itself on the first
            // completion it hears, whatever the tutorial id.
            PopupTutorial.OnCompleteTutorial += PopupTutorial_OnCompleteTutorial;
            var popup = UISystem.ShowPopup<PopupTutorial>();
            popup.ForceLoadTutorial("tutorial_6.1");
            // The tutorial text is filled in with the name of the league this match belongs to.
            popup.SetMainContent(string.Format(LocalizationManager.GetLocaleString("tut_6.1"), 
                DataCenter.Instance.LeagueDatas.GetLeagueOfMatch(matchId).leagueName));
        }
        else
        {
            UISystem.EnableInteraction(true);
        }
    }

    public void RateGame()
    {
        Application.OpenURL(rateURL);
    }

    public void ShareFacebook()
    {
        StartCoroutine(CaptureImage());
    }

    IEnumerator CaptureImage()
    {
        // A screen-sized target with a 24-bit depth buffer, destroyed once the capture has been
        // read.
        RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 24);

        UISystem.EnableInteraction(false);
        // One frame passes with input disabled before the UI camera renders into the texture.
        yield return null;

        Camera uiCamera = UISystem.UICamera;

        RenderTexture.active = renderTexture;
        uiCamera.targetTexture = renderTexture;
        uiCamera.Render();
        Texture2D screenshot = new Texture2D(Screen.width, Screen.height);
        // ReadPixels copies from the active render texture, which is why RenderTexture.active is
        // set to the camera's target first.
        screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenshot.Apply();


        yield return null;

        // The camera goes back to drawing to the screen and the temporary texture is freed. The
        // screenshot Texture2D is kept and handed to the share popup.
        RenderTexture.active = null;
        uiCamera.targetTexture = null;
        Destroy(renderTexture);

        UISystem.EnableInteraction(true);
        UISystem.ShowPopup<PopupShareFacebook>().SharePicture(screenshot);
    }

    private void PopupTutorial_OnCompleteTutorial(string obj)
    {
        PopupTutorial.OnCompleteTutorial -= PopupTutorial_OnCompleteTutorial;
        // Only the 6.1 tutorial leads on to the next match; any other id just drops the
        // subscription.
        if(obj.Equals("tutorial_6.1"))
        {
            GoToNextMatch();
        }
    }

    public void GoToNextMatch()
    {
        Close();
        UISystem.GetPanel<PanelGameplay>().PlayNextMatch();
    }

    public void GoToHome()
    {
        Close();
        UISystem.OpenPanel<PanelMain>();
    }

    public void Retry()
    {
        Close();
        UISystem.GetPanel<PanelGameplay>().Replay();
    }
}
