using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene and one clock, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test clean: a new scene, a fresh PlayerPrefs file, and the shipped data or the
/// game scene as the player builds them.
/// </summary>
public static class Fixture
{
    public static void Reset()
    {
        EngineLoop.Reset();
        // A new scene is a new program: the game's static events keep no handler of the last one.
        foreach (var t in typeof(UIPanel).Assembly.GetTypes())
            if (!t.ContainsGenericParameters && !t.Name.StartsWith("<"))
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly) f.SetValue(null, null);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json"));
    }

    /// <summary>A later launch: the game scene started again from what the last one saved.</summary>
    public static void Relaunch()
    {
        string saved = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
        Reset();
        if (File.Exists(saved)) File.Copy(saved, Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"));
        Program.Load("Game");
        Program.Wait(1f);
    }

    /// <summary>
    /// The shipped tables synced through PopupSyncFile and the data assets set as the DataCenter,
    /// as the bootstrap does, without the rest of the scene.
    /// </summary>
    public static DataCenter Data()
    {
        Reset();
        GameScene.SyncFile(new GameObject("Data")).Sync();
        Program.Wait(0.5f);
        var prefabs = new[] { "fx_blizzard", "fx_power", "fx_torch" }.ToDictionary(n => n, n => new GameObject(n));
        var center = (DataCenter)SceneKit.LoadAssets(prefabs)["DataCenter"];
        center.LeagueDatas = PopupSyncFile.leagueDataManager;
        center.MatchDatas = PopupSyncFile.matchDataManager;
        DataCenter.SetInstance(center);
        return center;
    }

    /// <summary>Every tutorial step, for a profile that has played them all.</summary>
    public static readonly string[] Tutorials =
    {
        "tutorial_0.0", "tutorial_0.1", "tutorial_0.2", "tutorial_0.3", "tutorial_1.1", "tutorial_1.2", "tutorial_1.3", "tutorial_1.4",
    };

    /// <summary>
    /// The game scene as the player builds it, started and run for a second, on a fresh PlayerPrefs
    /// file or on one that holds the given profile.
    /// </summary>
    public static void Game(Profile saved = null)
    {
        Reset();
        if (saved != null)
        {
            PlayerPrefs.SetString("PROFILE_SAVE", JsonUtility.ToJson(saved));
            PlayerPrefs.Save();
        }
        Program.Load("Game");
        Program.Wait(1f);
    }

    /// <summary>A saved profile past the tutorial, with its language chosen.</summary>
    public static Profile Player() => new Profile { lang = "en", tutorials = new System.Collections.Generic.List<string>(Tutorials) };

    /// <summary>A view field's value by name, as a reader sees it (a text's string).</summary>
    public static object Field(object view, string field) => SceneKit.Field(view.GetType(), field).GetValue(view);

    public static string Text(object view, string field)
    {
        object value = Field(view, field);
        return value is UnityEngine.UI.Text text ? text.text : ((TMPro.TextMeshProUGUI)value).text;
    }

    /// <summary>The match's preview, then Play, as PopupSelectLevel's match button leads there.</summary>
    public static Gameplay Play(string code)
    {
        UISystem.GetPanel<PanelMain>().ShowMatchData(DataCenter.Instance.MatchDatas.Get(code));
        UnityEngine.Object.FindObjectOfType<PopupPreviewMatch>().OnClick_Play();
        Program.Wait(4);
        return UnityEngine.Object.FindObjectOfType<Gameplay>();
    }

    /// <summary>A new profile as ProfileFunction fills it in (the first match unlocked).</summary>
    public static ProfileFunction Profile(out Profile profile)
    {
        profile = new Profile();
        var pf = new ProfileFunction();
        pf.Set(profile);
        return pf;
    }

    /// <summary>The log of `run`, then of frames until it holds `until` (a few seconds at most).</summary>
    public static string Log(Action run, string until = null)
    {
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            run();
            for (int i = 0; until != null && i < 600 && !log.ToString().Contains(until); i++) Program.Wait(0.1f);
        }
        finally { Console.SetOut(old); }
        return log.ToString();
    }
}
