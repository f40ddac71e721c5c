/*
 * Loads the league table, the match table and the map contents, then turns them into static data
 * managers. Sync keeps the object across scene loads and runs a coroutine. That coroutine fills
 * each of the three text fields from its bundled TextAsset only when the field is empty, waits 0.1
 * s, parses, waits again, marks success and closes. A download coroutine ends the same way, but
 * first fetches the three files from configured URLs in order, stopping at the first error and
 * showing it in the log panel. Parsing reads map contents first, then league settings, then match
 * settings, because each step uses what the earlier ones built.
 */
using System;
using System.Collections;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupSyncFile : MonoBehaviour
{
    [Serializable]
    public class ProgressHandle
    {
        public Image img_progressBar;
        public TextMeshProUGUI text_progressBar;
        public TextMeshProUGUI text_message;
        public TextMeshProUGUI text_ProgressMile;

        /// <summary>
        /// Clamps to 0–1 before use: 0.4567 fills 45.67% of the bar and shows "45.67", while 1.3
        /// shows "100.00".
        /// </summary>
        public void SetProgress(float value)
        {
            value = Mathf.Clamp01(value);
            img_progressBar.fillAmount = value;
            value *= 100;
            text_progressBar.text = value.ToString("F2");
        }

        public void SetMessage(string message)
        {
            text_message.text = message;
        }

        public void SetProgressMile(int current, int maximum)
        {
            text_ProgressMile.text = string.Format("{0}/{1}", current, maximum);
        }
    }

    [Serializable]
    public class LogMessage
    {
        public GameObject obj_log;
        public TextMeshProUGUI text_title;
        public TextMeshProUGUI text_content;

        /// <summary>
        /// Activates the log panel before writing to it, so it shows for both errors and success.
        /// </summary>
        public void Show(string title, string content)
        {
            obj_log.SetActiveSelf(true);
            text_title.text = title;
            text_content.text = content;
        }
    }

    [SerializeField]
    private ProgressHandle handle;
    [SerializeField]
    private LogMessage logMessage;

    [SerializeField]
    private string url_mapsettings;
    [SerializeField]
    private string url_chapsettings;
    [SerializeField]
    private string url_mapcontents;

    /// <summary>
    /// Non-empty values set before Sync are kept by HandleFakeSync instead of being replaced by the
    /// bundled assets.
    /// </summary>
    public string mapSettings;
    public string chapSettings;
    public string mapContents;

    [SerializeField]
    private TextAsset text_mapSettings;
    [SerializeField]
    private TextAsset text_chapSettings;
    [SerializeField]
    private TextAsset text_mapContents;

    /// <summary>
    /// Passed to the close callback. It becomes true only after parsing has run in HandleFakeSync,
    /// or has finished without error in HandleDownload.
    /// </summary>
    private bool syncDone = false;
    private Action<bool> onClose;

    /// <summary>
    /// Cleared at the start of HandleDownload and set by a failing download step, with a prefix
    /// naming the file.
    /// </summary>
    private string error;

    public void SetCallback(Action<bool> onClose)
    {
        this.onClose = onClose;
    }

    /// <summary>
    /// Hides the popup and passes syncDone to the callback, which is invoked whether or not the
    /// sync succeeded.
    /// </summary>
    public void Close()
    {
        gameObject.SetActiveSelf(false);
        if (onClose != null)
            onClose.Invoke(syncDone);
    }

    public void Sync()
    {
        // Keeps the GameObject through scene loads so the coroutine and the close callback survive
        // a scene change; Unity honours this only for root objects.
        DontDestroyOnLoad(this);
        FakeSync();
    }

    private void FakeSync()
    {
        StartCoroutine(HandleFakeSync());
    }

    /// <summary>
    /// Synchronous variant: it reloads all three texts from the assets and closes with syncDone
    /// still false.
    /// </summary>
    private void FakeSyncImmediately() {
        syncDone = false;
        mapSettings = text_mapSettings.text;
        chapSettings = text_chapSettings.text;
        mapContents = text_mapContents.text;
        HandleData();

        Close();

        Debug.Log("done");
    }

    private IEnumerator HandleFakeSync()
    {
        syncDone = false;

        if (string.IsNullOrEmpty(mapSettings)) {
            mapSettings = text_mapSettings.text;
        }

        if (string.IsNullOrEmpty(chapSettings)) {
            chapSettings = text_chapSettings.text;
        }

        if (string.IsNullOrEmpty(mapContents)) {
            mapContents = text_mapContents.text;
        }
        
        // The short waits spread the work over frames. If HandleData throws, the coroutine stops
        // there and Close is never reached.
        yield return new WaitForSeconds(0.1f);
        HandleData();
        yield return new WaitForSeconds(0.1f);
        syncDone = true;

        Close();
    }
    private IEnumerator HandleDownload()
    {
        syncDone = false;
        handle.SetMessage("Begin downloading");
        handle.SetProgress(0);
        // Milestones count files: chap settings is 1 of 3, map settings 2 of 3 and map contents 3
        // of 3.
        handle.SetProgressMile(0, 3);
        error = null;
        // Each step records a failure in error instead of throwing; the first non-empty error is
        // shown in the log and ends the coroutine.
        yield return HandleDownloadChapSettings();
        if (!string.IsNullOrEmpty(error))
        {
            logMessage.Show("Error", error);
            yield break;
        }
        yield return HandleDownloadMapSettings();
        if (!string.IsNullOrEmpty(error))
        {
            logMessage.Show("Error", error);
            yield break;
        }
        yield return HandleDownloadMapContents();
        if (!string.IsNullOrEmpty(error))
        {
            logMessage.Show("Error", error);
            yield break;
        }

        // Parsing runs only after all three downloads succeed, and the done message reads the
        // version parsed from the map contents.
        HandleData();
        if (!string.IsNullOrEmpty(error))
        {
            logMessage.Show("Error", error);
        }
        else
        {
            syncDone = true;
            logMessage.Show("Done", "Updated version " + mapContentWrapper.version);
        }
    }

    private IEnumerator HandleDownloadMapSettings()
    {
        handle.SetMessage("Download map settings");
        handle.SetProgress(0);
        handle.SetProgressMile(2, 3);
        // The request is disposed when the using block exits, including on the error path, and
        // progress is updated once per frame until it finishes.
        using (WWW w = new WWW(url_mapsettings))
        {
            while (!w.isDone)
            {
                handle.SetProgress(w.progress);
                yield return null;
            }
            if (!string.IsNullOrEmpty(w.error))
            {
                error = "Map settings : " + w.error;
                yield break;
            }
            // The bytes are decoded as UTF-8 into the field that HandleData parses.
            mapSettings = Encoding.UTF8.GetString(w.bytes);
        }
    }
    private IEnumerator HandleDownloadChapSettings()
    {
        handle.SetMessage("Download chap settings");
        handle.SetProgress(0);
        handle.SetProgressMile(1, 3);
        using (WWW w = new WWW(url_chapsettings))
        {
            while (!w.isDone)
            {
                handle.SetProgress(w.progress);
                yield return null;
            }
            if (!string.IsNullOrEmpty(w.error))
            {
                error = "Chap settings settings : " + w.error;
                yield break;
            }
            chapSettings = Encoding.UTF8.GetString(w.bytes);
        }
    }
    private IEnumerator HandleDownloadMapContents()
    {
        handle.SetMessage("Download map contents");
        handle.SetProgress(0);
        handle.SetProgressMile(3, 3);
        using (WWW w = new WWW(url_mapcontents))
        {
            while (!w.isDone)
            {
                handle.SetProgress(w.progress);
                yield return null;
            }
            if (!string.IsNullOrEmpty(w.error))
            {
                error = "Map settings : " + w.error;
                yield break;
            }
            mapContents = Encoding.UTF8.GetString(w.bytes);
        }
    }
    private void HandleData()
    {
        // Order matters: match settings look up map content in mapContentWrapper and add matches
        // to the leagues that HandleChapSettings created.
        HandleMapContents();
        HandleChapSettings();
        HandleMapSettings();
    }

    /// <summary>
    /// Static results of the last parse, replaced as a whole each time HandleData runs.
    /// </summary>
    public static LeagueDataManager leagueDataManager;
    public static MatchDataManager matchDataManager;
    public static MapContentWrapper mapContentWrapper;
    private void HandleChapSettings()
    {
        leagueDataManager = Create<LeagueDataManager>();
        var leagues = new System.Collections.Generic.List<LeagueData>();

        // Empty lines are dropped and the first two lines are skipped as headers. Each remaining
        // line splits on commas into code id, name, icon and an unlock flag where only 1 means
        // unlocked, so "c1,Rookie,flag1,1" gives an unlocked league.
        var chapSettingsStr = chapSettings.Split(new char[]{ '\n' }, StringSplitOptions.RemoveEmptyEntries);

        for(int i = 2; i< chapSettingsStr.Length; i++)
        {
            var league = Create<LeagueData>();
            var details = chapSettingsStr[i].Split(new char[] { ',' });
            league.codeId = details[0];
            league.leagueName = details[1];
            league.leagueIcon = details[2];
            league.isUnlock = int.Parse(details[3]) == 1;
            leagues.Add(league);
        }

        leagueDataManager.Datas = leagues;
    }
    private void HandleMapSettings()
    {
        matchDataManager = Create<MatchDataManager>();
        var matchesData = new System.Collections.Generic.List<MatchData>();

        // Unlike chap settings, empty lines are kept here and later skipped by the column-count
        // check; the first three lines are headers.
        var mapSettingsStr = mapSettings.Split(new char[] { '\n' });
        
        for (int i = 3; i < mapSettingsStr.Length; i++)
        {
            var matchData = Create<MatchData>();
            var details = mapSettingsStr[i].Split(new char[] { ',' });
            // Rows with fewer than ten columns are skipped. The columns are league code, match
            // code, map content id, enemy, rate, name, goals, balls, time limit and tutorial step,
            // followed by optional reward pairs.
            if (details.Length < 10)
                continue;
            var leagueIndex = details[0];
            matchData.codeId = details[1].Trim();
            var mapContentIndex = details[2].Trim();
            matchData.enemyId = details[3];
            matchData.rate = int.Parse(details[4]);
            matchData.matchName = details[5];
            matchData.baseScore = int.Parse(details[6]);
            matchData.baseBall = int.Parse(details[7]);
            matchData.baseTimeLimit = int.Parse(details[8]);
            // A positive time limit makes the match time attack; zero or less makes it adventure.
            matchData.mode = matchData.baseTimeLimit > 0 ? GameplayMode.TIME_ATTACK : GameplayMode.ADVENTURE;
            matchData.tutorialStep = details[9];
            // Every row with enough columns is added to the match list, including the tutorial
            // row, which is never filed under a league.
            matchesData.Add(matchData);
            // An unknown content id gives an empty string here.
            matchData.matchContent = mapContentWrapper.GetMapContent(mapContentIndex);

            var itemRewards = new System.Collections.Generic.List<MatchData.ItemReward>();

            // Rewards follow column 9 as value,type pairs, so "50,gold" gives one reward of 50 of
            // type gold. An empty or missing cell ends the list, and a lone trailing value is
            // dropped.
            int j = 9;
            while (true)
            {
                j++;
                if (j >= details.Length || string.IsNullOrEmpty(details[j]))
                    break;

                var value = int.Parse(details[j]);

                j++;

                if (j >= details.Length || string.IsNullOrEmpty(details[j]))
                    break;

                var type = details[j];

                MatchData.ItemReward itemReward = new MatchData.ItemReward()
                {
                    type = type,
                    value = value
                };

                itemRewards.Add(itemReward);
            }

            matchData.rewards = itemRewards.ToArray();

            if (matchData.codeId.Equals("tutorial"))
                continue;

            // The last character of the code id picks the difficulty, so a code ending in 2 goes
            // to the hard matches. Other digits file the match under no difficulty, and a
            // non-digit makes int.Parse throw.
            int diff = int.Parse(string.Empty + matchData.codeId[matchData.codeId.Length - 1]);
            var leagueData = leagueDataManager.Get(leagueIndex);
            // Matches whose league code is unknown stay in the match list but belong to no league.
            if (leagueData != null)
                switch (diff)
                {
                    case 1:
                        leagueData.normalMatches.Add(matchData);
                        break;
                    case 2:
                        leagueData.hardMatches.Add(matchData);
                        break;
                    case 3:
                        leagueData.insaneMatches.Add(matchData);
                        break;
                }
        }

        // Each league's combined list is ordered normal, then hard, then insane.
        for(int i =0; i < leagueDataManager.Datas.Count; i++)
        {
            var leagueData = leagueDataManager.Datas[i];
            leagueData.matches.AddRange(leagueData.normalMatches);
            leagueData.matches.AddRange(leagueData.hardMatches);
            leagueData.matches.AddRange(leagueData.insaneMatches);
        }

        matchDataManager.Datas = matchesData;
    }
    private void HandleMapContents()
    {
        mapContentWrapper = JsonUtility.FromJson<MapContentWrapper>(mapContents);
    }

    /// <summary>
    /// DontUnloadUnusedAsset keeps Resources.UnloadUnusedAssets from unloading these runtime
    /// objects, which no scene references.
    /// </summary>
    private T Create<T>() where T : ScriptableObject
    {
        var obj = ScriptableObject.CreateInstance<T>();
        obj.hideFlags = HideFlags.DontUnloadUnusedAsset;
        return obj;
    }
}
