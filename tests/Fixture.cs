using System;
using System.IO;
using System.Linq;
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
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json"));
    }

    /// <summary>
    /// The shipped tables synced through PopupSyncFile and the data assets set as the DataCenter,
    /// as the bootstrap does, without the rest of the scene.
    /// </summary>
    public static DataCenter Data()
    {
        Reset();
        var sync = new GameObject("SyncFile").AddComponent<PopupSyncFile>();
        SceneKit.Set(sync, "text_chapSettings", SceneKit.Text("chapsettings.csv"));
        SceneKit.Set(sync, "text_mapSettings", SceneKit.Text("mapsettings.csv"));
        SceneKit.Set(sync, "text_mapContents", SceneKit.Text("mapcontents.json"));
        sync.Sync();
        Program.Wait(0.5f);
        var prefabs = new[] { "fx_blizzard", "fx_power", "fx_torch" }.ToDictionary(n => n, n => new GameObject(n));
        var center = (DataCenter)SceneKit.LoadAssets(prefabs)["DataCenter"];
        center.LeagueDatas = PopupSyncFile.leagueDataManager;
        center.MatchDatas = PopupSyncFile.matchDataManager;
        DataCenter.SetInstance(center);
        return center;
    }

    /// <summary>A new profile as ProfileFunction fills it in (the first match unlocked).</summary>
    public static ProfileFunction Profile(out Profile profile)
    {
        profile = new Profile();
        var pf = new ProfileFunction();
        pf.Set(profile);
        return pf;
    }
}
