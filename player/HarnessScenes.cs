// The host's part: one small scene for each test harness of the first commit.
using System.Collections.Generic;
using TMPro.Examples;
using UnityEngine;

/// <summary>
/// Each scene is built inactive under one root; Program activates it as Unity loads a scene.
/// A harness's buttons are the player's `click` commands.
/// </summary>
public static class HarnessScenes
{
    static GameObject Root(string name)
    {
        var root = new GameObject(name);
        root.SetActive(false);
        return root;
    }

    /// <summary>
    /// A shot from (0, -4) aimed 30 degrees left of straight up at 5 units/s, stepped for one
    /// second in 0.02 s steps: 51 steps of 0.1 units land it near (-2.55, 0.4167).
    /// </summary>
    public static GameObject TestPhysics()
    {
        var root = Root("TestPhysics");
        var test = root.AddComponent<TestPhysics>();
        SceneKit.Fill(test);
        test.startPoint.position = new Vector3(0, -4, 0);
        test.direction.position = test.startPoint.position;
        test.direction.Rotate(new Vector3(0, 0, 30));
        test.ball.gameObject.AddComponent<Rigidbody2D>();
        test.ball.gameObject.AddComponent<CircleCollider2D>().radius = 0.25f;
        test.speed = 5;
        test.simulateTime = 1;
        test.deltaTime = 0.02f;
        test.iterationTime = 3;
        return root;
    }

    /// <summary>Posts to the local stand-in server, which echoes the posted JSON.</summary>
    public static GameObject TestServerRequest()
    {
        var root = Root("TestServerRequest");
        root.AddComponent<TestServerRequest>().url = Program.Server + "/echo";
        return root;
    }

    /// <summary>
    /// The views the harness's buttons fill, each open on its own canvas, the shop and data center
    /// assets, the profile (the custom panel reads it) and a main camera (the preview's Init).
    /// </summary>
    public static GameObject TestUIFunction()
    {
        var root = Root("TestUIFunction");
        SceneKit.Add<Camera>(root, "Main Camera").tag = "MainCamera";
        root.AddComponent<ProfileSystem>();

        // Prefabs the effect assets name; art only, so blank placeholders.
        var prefabs = new Dictionary<string, GameObject>();
        var prefabRoot = SceneKit.Child(root, "Prefabs");
        prefabRoot.SetActive(false);
        foreach (var name in new[] { "fx_blizzard", "fx_power", "fx_torch" })
            prefabs[name] = SceneKit.Child(prefabRoot, name);
        var assets = SceneKit.LoadAssets(prefabs);

        var ui = SceneKit.Child(root, "UI");
        var test = root.AddComponent<TestUIFunction>();
        SceneKit.Set(test, "p", GameScene.View(ui, typeof(PopupMatchResult)));
        SceneKit.Set(test, "p1", GameScene.SyncFile(ui));
        SceneKit.Set(test, "panelShop", GameScene.View(ui, typeof(PanelShop)));
        SceneKit.Set(test, "panelCustom", GameScene.View(ui, typeof(PanelCustom)));
        SceneKit.Set(test, "previewMatch", GameScene.View(ui, typeof(PopupPreviewMatch)));
        SceneKit.Set(test, "shopmanager", assets["ShopItemDataManager"]);
        SceneKit.Set(test, "datacenter", assets["DataCenter"]);
        return root;
    }

    /// <summary>The frame counter and the Text it writes to.</summary>
    public static GameObject FPS()
    {
        var root = Root("FPS");
        SceneKit.Fill(root.AddComponent<FPS>());
        return root;
    }

    /// <summary>
    /// Two spawners with the script's default count: TextMeshPro labels (SpawnType 0) and legacy
    /// TextMesh labels (SpawnType 1) drawn with a placeholder font.
    /// </summary>
    public static GameObject Benchmark03()
    {
        var root = Root("Benchmark03");
        SceneKit.Add<Benchmark03>(root, "TextMeshPro labels").SpawnType = 0;
        var textMesh = SceneKit.Add<Benchmark03>(root, "TextMesh labels");
        textMesh.SpawnType = 1;
        textMesh.TheFont = new Font { name = "Arial" };
        return root;
    }
}
