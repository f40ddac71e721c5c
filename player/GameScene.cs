// The host's part: what Unity's game scene holds (the bootstrap, the systems, the UI with every
// panel and popup, the gameplay objects and the data assets), built as objects and components.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>
    /// The panels are built and handed to UISystem in this order, and the popups below likewise.
    /// </summary>
    public static readonly Type[] Panels =
    {
        typeof(PanelMain), typeof(PanelGameplay), typeof(PanelShop), typeof(PanelCustom), typeof(PanelPvP), typeof(PanelRank),
    };

    public static readonly Type[] Popups =
    {
        typeof(PopupSelectLevel), typeof(PopupPreviewMatch), typeof(PopupMatchResult), typeof(PopupPause), typeof(PopupQuickBuy),
        typeof(PopupItemQuickBuy), typeof(PopupItemInfo), typeof(PopupLoading), typeof(PopupLanguageSelection), typeof(PopupDialog),
        typeof(PopupOptions), typeof(PopupWatchVideo), typeof(PopupShareFacebook), typeof(PopupTutorial),
    };

    /// <summary>
    /// Each name becomes an AudioClip with that name, in this order, for the SoundManager.
    /// </summary>
    static readonly string[] Sounds =
    {
        "bg_main_menu", "bg_ingame", "sfx_shoot", "sfx_ball_fly", "sfx_earn_score", "sfx_miss_score", "sfx_end_match",
        "sfx_start_penalty", "sfx_turn_penalty", "sfx_bomb_explode", "sfx_blizzard", "sfx_torch", "sfx_hoa_sheep",
        "tieng_dien_giat", "tieng_nhan_bong", "tieng_gold",
    };

    /// <summary>
    /// Builds the scene inactive; activating the returned root wakes it as Unity loads a scene.
    /// </summary>
    public static GameObject Build()
    {
        var root = new GameObject("Game");
        root.SetActive(false);

        // Systems are built before the field and the UI.
        BuildSystems(SceneKit.Child(root, "Systems"));

        var prefabs = new Dictionary<string, GameObject>();
        // FieldScene.Build fills `prefabs` with the effect prefabs before LoadAssets reads it.
        // Swapping these two lines would hand LoadAssets an empty dictionary.
        var gameplay = FieldScene.Build(root, prefabs);
        var assets = SceneKit.LoadAssets(prefabs);

        var ui = SceneKit.Child(root, "UI");
        var uiCamera = SceneKit.Add<Camera>(ui, "UICamera");
        // Of the scene's two cameras, only this one carries the MainCamera tag; the gameplay
        // camera is left untagged here.
        uiCamera.tag = "MainCamera";
        var uiSystem = ui.AddComponent<UISystem>();
        SceneKit.Set(uiSystem, "uiCamera", uiCamera);
        var sharedUI = SceneKit.Child(ui, "SharedUI");
        // The menu bar's buttons, each reporting its click to analytics (the player's `open` presses them).
        foreach (var panel in new[] { "PanelShop", "PanelCustom", "PanelPvP", "PanelRank" })
        {
            // The objects are named "btn_PanelShop" and so on. The action equals the panel's type
            // name, which is what Program's open command compares with its argument.
            var click = SceneKit.Add<Analytics_ButtonClick>(sharedUI, "btn_" + panel);
            click.gameObject.AddComponent<Button>();
            (click.screen, click.action) = ("menu", panel);
        }
        SceneKit.Set(uiSystem, "sharedUI", sharedUI);
        SceneKit.Set(uiSystem, "panelTransition", ui.AddComponent<UIPanelTransition>());
        SceneKit.Set(uiSystem, "popupTransition", ui.AddComponent<UIPopupTransition>());
        // Each listed type must derive from UIPanel or UIPopup, or the cast throws while the scene
        // is built.
        SceneKit.Set(uiSystem, "panels", Panels.Select(t => (UIPanel)View(ui, t)).ToArray());
        SceneKit.Set(uiSystem, "popups", Popups.Select(t => (UIPopup)View(ui, t)).ToArray());

        var preloading = SceneKit.Add<PopupPreloading>(root, "Preloading");
        SceneKit.Fill(preloading);
        // The popup is deactivated after Fill, so it is ready but hidden when the root wakes.
        preloading.gameObject.SetActive(false);
        // SyncFile builds the popup under the root rather than under UI, so it gets no Canvas from
        // View.
        var sync = SyncFile(root);
        // The preview renders the match's map on the play field into its own texture.
        var preview = SceneKit.Add<MapPreview>(root, "MapPreview");
        // The root is still inactive here, so includeInactive true is needed for
        // GetComponentInChildren to find the field at all.
        SceneKit.Set(preview, "field", gameplay.GetComponentInChildren<GameField>(true));
        // 720 by 1280 is 9:16, the same portrait size the match result popup's texture uses.
        SceneKit.Set(preview, "renderTexture", new RenderTexture(720, 1280, 24));
        SceneKit.Fill(preview);

        // The bootstrap is added last, once the DataCenter asset, the sync popup and the
        // preloading popup it references all exist.
        var bootstrap = root.AddComponent<GameBootstrap>();
        // The indexer throws KeyNotFoundException if LoadAssets returned no "DataCenter" entry.
        SceneKit.Set(bootstrap, "dataCenter", assets["DataCenter"]);
        SceneKit.Set(bootstrap, "syncFile", sync);
        SceneKit.Set(bootstrap, "preloading", preloading);
        return root;
    }

    /// <summary>The sync popup with the bundled league, match and map tables.</summary>
    public static PopupSyncFile SyncFile(GameObject parent)
    {
        var sync = SceneKit.Add<PopupSyncFile>(parent, "SyncFile");
        SceneKit.Fill(sync);
        // These Set calls run after Fill, so these three tables are what the popup keeps even if
        // Fill also wrote those fields.
        SceneKit.Set(sync, "text_chapSettings", SceneKit.Text("chapsettings.csv"));
        SceneKit.Set(sync, "text_mapSettings", SceneKit.Text("mapsettings.csv"));
        SceneKit.Set(sync, "text_mapContents", SceneKit.Text("mapcontents.json"));
        return sync;
    }

    static void BuildSystems(GameObject systems)
    {
        var localization = systems.AddComponent<LocalizationManager>();
        SceneKit.Set(localization, "text_locales", SceneKit.Text("Locales.json"));
        var sound = systems.AddComponent<SoundManager>();
        // The clips are created from Sounds before Fill runs, in the same order as the array.
        SceneKit.Set(sound, "clips", Sounds.Select(name => new AudioClip { name = name }).ToArray());
        SceneKit.Fill(sound);
        systems.AddComponent<ProfileSystem>();
        systems.AddComponent<LoginSystem>().login = new Login();

        // The inspector's ad settings: banner, interstitial and AdMob video on, with unit ids by name.
        var admob = SceneKit.Add<GoogleAdmob>(systems, "GoogleAdmob");
        // Each tuple pairs an inspector field name with its value; the three unit ids are set by
        // name, like the flags.
        foreach (var (field, value) in new (string, object)[] { ("enableBanner", true), ("enableIads", true), ("enableVideos", true),
            ("AndroidBannerId", "banner"), ("AndroidIadsId", "interstitial"), ("AndroidVideoId", "rewarded_video") })
            SceneKit.Set(admob, field, value);
        var videoAds = SceneKit.Add<VideoAds>(systems, "VideoAds");
        // videoAds holds the same GoogleAdmob instance that later sits first in thirdParties.
        SceneKit.Set(videoAds, "admob", admob);
        SceneKit.Set(videoAds, "zoneId", "rewardedVideo");
        var thirdParties = systems.AddComponent<ThirdPartySystem>();
        // The list keeps this order: AdMob, video ads, analytics, in-app purchase, cloud
        // messaging.
        SceneKit.Set(thirdParties, "thirdParties", new BaseThirdParty[]
        {
            admob, videoAds, SceneKit.Add<Flagball.Analytics.Analytics>(systems, "Analytics"),
            SceneKit.Add<InappPurchase>(systems, "InappPurchase"), SceneKit.Add<CloudMessaging>(systems, "CloudMessaging"),
        });
    }

    /// <summary>A panel or popup on its own Canvas with a GraphicRaycaster, its view filled.</summary>
    public static MonoBehaviour View(GameObject ui, Type type)
    {
        var go = SceneKit.Child(ui, type.Name);
        // Each view gets its own Canvas and GraphicRaycaster.
        go.AddComponent<Canvas>();
        go.AddComponent<GraphicRaycaster>();
        var view = (MonoBehaviour)go.AddComponent(type);
        // Only these seven types get extra settings; every other view goes straight to Fill.
        switch (view)
        {
            case PanelShop shop:
                // The shop's item template is moved 220 units to the right.
                SceneKit.Template<PanelShop_ItemUI>(shop, "obj_itemUI").transform.localPosition = new Vector3(220, 0, 0);
                SceneKit.Template<PanelShop_CollectionUI>(shop, "obj_collectionUI");
                SceneKit.Set(shop, "collectionTitleHeight", 100f);
                SceneKit.Set(shop, "itemHeight", 300f);
                break;
            case PopupLanguageSelection languages:
                SceneKit.Template<PopupLanguageSelection_UISelect>(languages, "obj_uiElement");
                SceneKit.Set(languages, "dist", new Vector2(220, 120));
                break;
            case PopupQuickBuy quickBuy:
                SceneKit.Set(quickBuy, "gold_collection", "gold_packs");
                SceneKit.Set(quickBuy, "energy_collection", "energy_packs");
                SceneKit.Set(quickBuy, "more_gold_locale", "more_gold");
                SceneKit.Set(quickBuy, "more_energy_locale", "more_energy");
                break;
            case PopupMatchResult result:
                // The result popup gets its own 720 by 1280 render texture, separate from the
                // preview's.
                SceneKit.Set(result, "rdr", new RenderTexture(720, 1280, 24));
                SceneKit.Set(result, "rateURL", "market://details");
                // Coins fly in one after another while the gold counts up.
                SceneKit.Set(result, "delaySpawnGold", 0.1f);
                SceneKit.Set(result, "delayEarnMoneyTime", 0.5f);
                SceneKit.Set(result, "earnMoneyTimeTotal", 1.5f);
                break;
            case PopupItemQuickBuy itemQuickBuy:
                // {0} is the format's only slot, so one argument fills it.
                SceneKit.Set(itemQuickBuy, "descFormat", "Buy 1 {0} for gold?");
                break;
            case PopupWatchVideo watchVideo:
                SceneKit.Set(watchVideo, "icons", new[] { SceneKit.Sprite("gift"), SceneKit.Sprite("ball") });
                break;
            case PanelGameplay gameplay:
                // rateURL on the gameplay panel is assigned directly rather than through Set.
                gameplay.rateURL = "market://details";
                break;
        }
        // Fill runs after the switch, on every view.
        SceneKit.Fill(view);
        return view;
    }
}
