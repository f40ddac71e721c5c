/*
 * Runs the in-match HUD and item bar, and acts as the gameplay UI that the Gameplay object drives
 * through IGameplayUI. SetMatchData stores the match and builds the item list. Opening the panel
 * then waits a frame, hides the shared UI and hands this panel and the match to Gameplay; closing
 * restores the shared UI and ends the game. Item slots page over an internal ItemManager list, and
 * a slot click goes to UseItem, which spends a profile item or opens a quick-buy popup, applies
 * the effect and removes that item from the bar. Replay, next match and quit all return to
 * PanelMain with a match preview.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using Flagball.Analytics;

public class PanelGameplay : UIPanel, IGameplayUI
{
    /// <summary>
    /// Current match, set through SetMatchData and read by match loading, item filtering,
    /// navigation and analytics.
    /// </summary>
    MatchData matchData;

    [SerializeField] PanelGameplay_ItemUI[] itemUIs;
    [SerializeField] Button btn_next;
    [SerializeField] Button btn_previous;
    [SerializeField] GameObject obj_items;

    /// <summary>
    /// While true, ShowPausePopup does nothing.
    /// </summary>
    [SerializeField] bool isTutorialMode;

    /// <summary>
    /// horizontal 01
    /// </summary>
    [SerializeField] TextMeshProUGUI text_requireLeft;
    [SerializeField] Image img_requireLeft;
    /// <summary>
    /// horizontal 02
    /// </summary>
    [SerializeField] TextMeshProUGUI text_gameScore;
    /// <summary>
    /// horizontal 03
    /// </summary>
    [SerializeField] Image img_myFlag;
    [SerializeField] Image img_oppFlag;

    bool showInteraction = false;
    /// <summary>
    /// Zero-based item page and page count; RefreshItemGraphics recomputes maxPage and clamps
    /// curPage.
    /// </summary>
    int curPage = 0;
    int maxPage = 0;

    /// <summary>
    /// part of RATING
    /// </summary>
    public string rateURL;
    /// <summary>
    /// Items offered in this match, filled by LoadItems and shrunk as items are used.
    /// </summary>
    ItemManager itemManager = new ItemManager();

    public override void OnPostOpen()
    {
        LoadSceneWithLoading();
    }

    public void Replay()
    {
        UISystem.OpenPanel<PanelMain>().ShowMatchData(matchData);
    }

    public void PlayNextMatch()
    {
        LeagueDataManager leagueMng = DataCenter.Instance.LeagueDatas;
        // The next match is looked up in the league data by the current match code.
        string nextMatchCode = leagueMng.GetNextMatch(matchData.codeId);
        MatchDataManager mgMatch = DataCenter.Instance.MatchDatas;
        var nextMatchData = mgMatch.Get(nextMatchCode);
        UISystem.OpenPanel<PanelMain>().ShowMatchData(nextMatchData);

        /// PART OF RATING PROGRAM
        var pf = FunctionCenter.Get<ProfileFunction>();
        pf.Set(Testing.GetProfile());
        // Each of the rate popup's two callbacks reloads the profile, records whether the player
        // chose to rate, then calls Done.
        if (pf.CanShowRatePopup())
        {
            UISystem.ShowPopup<PopupOptions>().ShowDialog("Rate Game", "If you like our game, please spend sometime to help rating it!", delegate
            {
                Application.OpenURL(rateURL);
                var p = FunctionCenter.Get<ProfileFunction>();
                p.Set(Testing.GetProfile());
                p.UserRatePopup(true);
                p.Done();
            }, delegate
            {
                var p = FunctionCenter.Get<ProfileFunction>();
                p.Set(Testing.GetProfile());
                p.UserRatePopup(false);
                p.Done();
            }, "5 star", "No");
        }
    }

    public void Quit()
    {
        UISystem.OpenPanel<PanelMain>().ShowMatchData(matchData);
        
        // A quit is logged as an undefined result plus a quit step in the game graph.
        ThirdPartySystem.Get<Analytics>().LogGameResult(matchData.codeId, "undefined");
        ThirdPartySystem.Get<Analytics>().LogGameGraph(matchData.codeId, "quit", 1);
    }

    protected override void OnInit()
    {
        for (int i = 0; i < itemUIs.Length; i++)
        {
            itemUIs[i].SetRoot(this);
        }
    }

    IEnumerator ReplayCoroutine()
    {
        yield return LoadScene();
    }

    public void SetMatchData(MatchData matchData)
    {
        this.matchData = matchData;
        LoadItems();
    }

    public void ResumeGame()
    {
        Object.FindObjectOfType<Gameplay>().ResumeGame(true);
    }

    void LoadSceneWithLoading()
    {
        StartCoroutine(LoadDelay());
    }

    IEnumerator LoadDelay()
    {
        // Waits one frame before closing popups, hiding the shared UI and starting the match.
        yield return null;
        UISystem.CloseAllPopups();
        UISystem.SharedUI.SetActive(false);
        var gp = Object.FindObjectOfType<Gameplay>();
        // The gameplay camera is switched on and this panel is registered with Gameplay before
        // LoadMatch, so the match reports to this HUD.
        gp.cam.gameObject.SetActive(true);
        gp.SetGameplayUI(this);
        gp.LoadMatch(matchData);
        SoundManager.Instance.PlayBG_Ingame();

    }

    IEnumerator LoadScene()
    {
        UISystem.SharedUI.SetActive(false);

        // Two end-of-frame waits pass before the canvas is moved onto the gameplay camera.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        UISystem.CloseAllPopups();
        GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        GetComponent<Canvas>().worldCamera = GameObject.Find("Gameplay_Camera").GetComponent<Camera>();

        var gp = Object.FindObjectOfType<Gameplay>();
        gp.SetGameplayUI(this);
        gp.LoadMatch(matchData);
        SoundManager.Instance.PlayBG_Ingame();
    }

    public override void OnPreClose()
    {
        // Brings the shared UI back, then tells Gameplay to end the game and stop playing.
        UISystem.SharedUI.SetActive(true);
        var gp = Object.FindObjectOfType<Gameplay>();
        gp.EndGameWithoutEvent();
        gp.EndPlayingGame();
    }

    public void ShowPausePopup()
    {
        if (isTutorialMode) return;
        UISystem.ShowPopup<PopupPause>();
        Object.FindObjectOfType<Gameplay>().PauseGame();
    }

    public void ShowMode(GameplayMode mode)
    {
    }

    public void ShowBallLeft(int ballLeft, int ballTotal)
    {
        text_requireLeft.text = ballLeft.ToString();
        // Multiplying by 1f forces float division: 3 balls left of 10 fills 0.3 of the bar.
        img_requireLeft.fillAmount = ballLeft * 1f / ballTotal;
    }

    public void ShowTimer(int timeLeft, int timeTotal)
    {
        text_requireLeft.text = timeLeft.ToString();
        // Uses the same text and bar as ShowBallLeft, so a match shows either balls or time here.
        img_requireLeft.fillAmount = timeLeft * 1f / timeTotal;
    }

    public void ShowMyFlag(Sprite flag)
    {
        img_myFlag.sprite = flag;
    }

    public void ShowOppFlag(Sprite flag)
    {
        img_oppFlag.sprite = flag;
    }

    public void ShowScore(int myScore, int oppScore)
    {
        // The player's score comes first, for example 2 - 1.
        text_gameScore.text = string.Format("{0} - {1}", myScore, oppScore);

    }

    public void SetTutorialMode(bool isTutorialMode)
    {
        this.isTutorialMode = isTutorialMode;
        // In tutorial mode the player's flag comes from the login country code; if the code is not
        // known yet, the handler below is attached and sets the flag when the code arrives.
        if (isTutorialMode)
        {
            var login = SingletonSystem<LoginSystem>.Instance.login;
            if (login.HasCountryCode)
            {
                ShowMyFlag(DataCenter.Instance.FlagDatas.GetFlagSprite(login._countrycode));
            }
            else
            {
                SingletonSystem<LoginSystem>.Instance.login.OnGetUserCountryCode += Login_OnGetUserCountryCode;
            }
        }

    }

    void Login_OnGetUserCountryCode(string obj)
    {
        // The handler detaches itself first, so the flag is set only once.
        SingletonSystem<LoginSystem>.Instance.login.OnGetUserCountryCode -= Login_OnGetUserCountryCode;
        ShowMyFlag(DataCenter.Instance.FlagDatas.GetFlagSprite(obj, true));
    }

    public void ShowItems(bool showItem)
    {
        for (int i = 0; i < itemUIs.Length; i++)
        {
            if (itemUIs[i].gameObject.activeSelf)
            {
                itemUIs[i].SetInteraction(showItem);
            }
        }

        // Turning items off also disables paging; turning them on leaves the buttons as they are
        // until RefreshItemGraphics sets them.
        if (!showItem)
        {
            btn_next.interactable = showItem;
            btn_previous.interactable = showItem;
        }
    }

    public void UseItem(PanelGameplay_ItemUI itemUI)
    {
        var gp = FindObjectOfType<Gameplay>();
        // Item use is ignored unless the match is in the PLAYING state.
        if (gp.State != Gameplay.GameplayState.PLAYING)
            return;

        // Kept before use: using the item refreshes the bar, which puts the next item in this slot.
        GameItemData usedItem = itemUI.ItemData;
        if (itemUI.ItemData != null)
        {
            ProfileFunction pf = FunctionCenter.Get<ProfileFunction>();
            pf.Set(Testing.GetProfile());
            int itemCount = pf.GetItemCount(itemUI.ItemData.codeId);
            // An owned item is spent and applied at once. With none left, time is frozen and a
            // quick-buy popup opens: its confirm callback restores time and applies the item, and
            // its other callback resumes the game.
            if (itemCount > 0)
            {
                pf.RemoveItem(itemUI.ItemData.codeId, 1);
                ApplyItemEffect(itemUI.ItemData);
            }
            else
            {
                Time.timeScale = 0f;
                UISystem.ShowPopup<PopupItemQuickBuy>()
                    .Show(itemUI.ItemData, delegate
                        {
                            Time.timeScale = 1f;
                            ApplyItemEffect(itemUI.ItemData);
                        },
                            delegate
                            {
                                FindObjectOfType<Gameplay>().ResumeGame(true);
                            });
            }
            pf.Done();
        }

        // Logged with the item captured before use, even while a purchase is still pending.
        ThirdPartySystem.Get<Analytics>().LogUseItem(matchData.codeId, usedItem.codeId);
    }

    void ApplyItemEffect(GameItemData itemData)
    {
        var gameplay = FindObjectOfType<Gameplay>();
        if (gameplay != null)
        {
            gameplay.ApplyItemEffect(itemData);
        }
        else
        {
            Debug.Log("Can't use item in other screen");
        }

        // Every entry with this item's code leaves the bar, then the slots are redrawn.
        itemManager.DisableItem(itemData);
        RefreshItemGraphics();
    }

    public void LoadItems()
    {
        itemManager.Clear();
        GameItemDataManager itemMng = DataCenter.Instance.GameItemDatas;
        for (int i = 0; i < itemMng.Datas.Count; i++)
        {
            GameItemData data = itemMng.Datas[i];
            if (data.active)
            {
                // Standard matches drop time-restricted items and timed matches drop
                // ball-restricted ones; any other mode adds no items.
                if ((matchData.mode == GameplayMode.STANDARD && data.restrictMode != RestrictMode.Time) ||
                    (matchData.mode == GameplayMode.TIMED && data.restrictMode != RestrictMode.Ball))
                {
                    itemManager.Add(itemMng.Datas[i]);
                }
            }
        }
        curPage = 0;
        // The page count rounds up: 7 items in 3 slots gives 6 / 3 + 1 = 3, and no items gives 1
        // because -1 / 3 truncates to 0.
        maxPage = (itemManager.Count - 1) / itemUIs.Length + 1;
        RefreshItemGraphics();
    }

    public void NextPage()
    {
        curPage++;
        RefreshItemGraphics();
    }

    public void PreviousPage()
    {
        curPage--;
        RefreshItemGraphics();
    }

    public void RefreshItemGraphics()
    {
        maxPage = (itemManager.Count - 1) / itemUIs.Length + 1;
        // Keeps curPage on a real page after items are removed or after NextPage runs past the
        // end.
        if (curPage >= maxPage)
        {
            curPage = maxPage - 1;
        }
        int startIndex = curPage * itemUIs.Length;
        int itemIndex = 0;
        ProfileFunction pf = FunctionCenter.Get<ProfileFunction>();
        Profile profile = Testing.GetProfile();
        pf.Set(profile);
        for (var i = 0; i < itemUIs.Length; i++)
        {
            itemIndex = startIndex + i;
            if (itemIndex >= itemManager.Count)
            {
                // Empty slots get null data and are hidden.
                itemUIs[i].SetItemData(null);
                itemUIs[i].SetActive(false);
            }
            else
            {
                ItemManager.Item item = itemManager.items[itemIndex];
                // Each slot gets the owned count from the profile, which the slot shows as a plus
                // sign when it is zero.
                itemUIs[i].SetItemData(item.data, pf.GetItemCount(item.data.codeId));
                if (item.isUsed)
                {
                    itemUIs[i].SetActive(false);
                }
                else
                {
                    itemUIs[i].SetActive(true);
                }
            }
        }

        // The buttons follow the clamped page: with 3 pages, next works on pages 0 and 1 and
        // previous on pages 1 and 2.
        btn_next.interactable = curPage < maxPage - 1;
        btn_previous.interactable = curPage > 0;
    }

    /// <summary>
    /// Ordered list of item entries for the bar; isUsed hides a slot, and Add always starts it as
    /// false.
    /// </summary>
    class ItemManager
    {
        public List<Item> items;

        public int Count
        {
            get
            {
                return items == null ? 0 : items.Count;
            }
        }

        public ItemManager()
        {
            items = new List<Item>();
        }

        public void Add(GameItemData data)
        {
            items.Add(new Item { data = data, isUsed = false });
        }

        public void DisableItem(GameItemData data)
        {
            for (int i = 0; i < items.Count; i++)
            {
                // Removes every entry with a matching code; stepping i back keeps the element that
                // slid into slot i from being skipped.
                if (items[i].data.codeId.Equals(data.codeId))
                {
                    items.RemoveAt(i);
                    i--;
                }
            }
        }

        public void Clear()
        {
            items.Clear();
        }

        public class Item
        {
            public GameItemData data;
            public bool isUsed;
        }
    }
}
