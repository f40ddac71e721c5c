/*
 * Drives the shop through the UI objects found in the running scene. Each test builds a game from
 * a profile with Fixture.Game, opens a panel or popup and clicks tiles or slots. It then reads
 * popup texts and the live profile from Testing.GetProfile, and sometimes the JSON saved under
 * "PROFILE_SAVE" to check what was persisted. Store purchases succeed only while
 * AppStore.PaysPurchases is set, which one test turns on and restores in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppStoreStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop, purchases, quick buy, the energy refill and the loading overlay, in
/// the game scene on the shipped shop data; then the purchase rules they rest on.
/// </summary>
public class ShopTests
{
    /// <summary>
    /// Starts from Fixture.Player() and overrides only gold, so a test can set a balance exactly at
    /// or above a price.
    /// </summary>
    static Profile Rich(int gold)
    {
        var p = Fixture.Player();
        p.gold = gold;
        return p;
    }

    static PanelShop_ItemUI[] Tiles() => UnityEngine.Object.FindObjectsOfType<PanelShop_ItemUI>();

    /// <summary>
    /// Checks the single active PopupDialog and closes it, so the next lookup after another click
    /// finds the dialog that click raised.
    /// </summary>
    static PopupDialog Dialog(string title, string content)
    {
        var dialog = UnityEngine.Object.FindObjectOfType<PopupDialog>();
        Assert.Equal(title, Fixture.Text(dialog, "text_title"));
        Assert.Equal(content, Fixture.Text(dialog, "text_content"));
        dialog.Close();
        return dialog;
    }

    [Fact]
    public void ShopLaysOutCollectionsInRowsOfThreeAndShowsItemInfo()
    {
        Fixture.Game(Fixture.Player());
        UISystem.OpenPanel<PanelShop>();
        // The shop is opened, left for the main panel and opened again, so the counts and
        // positions below must hold after a reopen.
        UISystem.OpenPanel<PanelMain>();
        UISystem.OpenPanel<PanelShop>();
        Program.Wait(0.1f);

        var titles = UnityEngine.Object.FindObjectsOfType<PanelShop_CollectionUI>();
        Assert.Equal(new[] { "Gold", "Energy", "Items" }, titles.Select(t => Fixture.Text(t, "text_header")));
        var tiles = Tiles();
        Assert.Equal(13, tiles.Length);
        // These positions fix the grid: the third header sits at y -800, tile 8 in the right
        // column at x 220 and tile 12 in the left column at x -220.
        Assert.Equal(new Vector3(0, -800, 0), titles[2].transform.localPosition);
        Assert.Equal(new Vector3(220, -900, 0), tiles[8].transform.localPosition);
        Assert.Equal(new Vector3(-220, -1500, 0), tiles[12].transform.localPosition);
        Assert.Equal("180 G", Fixture.Text(tiles[11], "text_price"));

        tiles[11].OnClick_Info();
        var info = UnityEngine.Object.FindObjectOfType<PopupItemInfo>();
        Assert.Equal("Burns away every obstacle that has life.", Fixture.Text(info, "text_itemDescription"));
        // GotoShop must hide the info popup and bring the shop panel back.
        info.GotoShop();
        Assert.False(info.gameObject.activeSelf);
        Assert.True(UISystem.GetPanel<PanelShop>().gameObject.activeSelf);
    }

    [Fact]
    public void ShopPurchasesByGoldAdAndStore()
    {
        Fixture.Game(Rich(300));
        UISystem.OpenPanel<PanelShop>();
        var tiles = Tiles();
        var profile = Testing.GetProfile();

        // Tile 4 is paid in gold: 300 falls to 200 and energy becomes 15.
        tiles[4].OnClick();
        Dialog("Purchase Complete", "Thank you for your purchase!");
        Assert.Equal((200, 15), (profile.gold, profile.energy));
        // Tile 0 costs nothing and credits 50 gold, taking 200 to 250.
        tiles[0].OnClick();
        Dialog("Purchase Complete", "Thank you for your purchase!");
        Assert.Equal(250, profile.gold);
        // Tile 1 goes through the store, which refuses while PaysPurchases is off, so gold stays
        // at 250.
        tiles[1].OnClick();
        Dialog("Purchase Failed", "Please try again later.");
        Assert.Equal(250, profile.gold);
        // The saved JSON agrees with the live profile, so every completed purchase was also
        // written to PlayerPrefs.
        Assert.Equal(250, JsonUtility.FromJson<Profile>(PlayerPrefs.GetString("PROFILE_SAVE")).gold);
    }

    [Fact]
    public void EnergyQuickBuyFromThePreviewThenVisitShop()
    {
        var saved = Rich(150);
        saved.energy = 0;
        // With energy at 0 and the next refill ten minutes away, no refill can happen during the
        // test, and starting a match leads to the quick buy popup.
        saved.nextEnergyTime = DateTime.Now.AddMinutes(10).Ticks;
        Fixture.Game(saved);
        UISystem.GetPanel<PanelMain>().PlayLastestProgress();
        UnityEngine.Object.FindObjectOfType<PopupSelectLevel_MatchInfo>().Play();
        UnityEngine.Object.FindObjectOfType<PopupPreviewMatch>().OnClick_Play();
        UnityEngine.Object.FindObjectOfType<PopupOptions>().Accept();

        var quickBuy = UnityEngine.Object.FindObjectOfType<PopupQuickBuy>();
        Assert.Equal("More Energy", Fixture.Text(quickBuy, "text_title"));
        var slots = UnityEngine.Object.FindObjectsOfType<PopupQuickBuy_ItemUI>();
        Assert.Equal(new[] { "Free Energy", "5 Energy", "10 Energy" }, slots.Select(s => Fixture.Text(s, "text_itemTitle")));
        // The "5 Energy" slot costs 100 gold: 150 falls to 50 and energy goes from 0 to 5.
        slots[1].Purchase();
        Dialog("Purchase Complete", "Thank you for your purchase!");
        Assert.Equal((50, 5), (Testing.GetProfile().gold, Testing.GetProfile().energy));

        quickBuy.VisitShop();
        Assert.False(quickBuy.gameObject.activeSelf);
        Assert.True(UISystem.GetPanel<PanelShop>().gameObject.activeSelf);
    }

    [Fact]
    public void EnergyRefillsWhileTheGameRuns()
    {
        var saved = Fixture.Player();
        saved.energy = 4;
        // The refill fell due one second ago, so loading the game adds one unit, taking energy
        // from 4 to 5.
        long due = DateTime.Now.AddSeconds(-1).Ticks;
        saved.nextEnergyTime = due;
        Fixture.Game(saved);
        var profile = Testing.GetProfile();
        Assert.Equal(5, profile.energy);
        // The next refill time is counted from the old due time, not from now, so refill intervals
        // keep their step.
        Assert.Equal(new DateTime(due).AddSeconds(ProfileConst.ENERGY_REFRESH_SEC).Ticks, profile.nextEnergyTime);

        // Moving the due time into the past while the game runs checks the in-game refill, which
        // must also reach the save.
        profile.nextEnergyTime = DateTime.Now.AddSeconds(-1).Ticks;
        Program.Wait(1.1f);
        Assert.Equal(6, profile.energy);
        Assert.Equal(6, JsonUtility.FromJson<Profile>(PlayerPrefs.GetString("PROFILE_SAVE")).energy);
    }

    [Fact]
    public void LoadingOverlayRunsFadeInProgressFadeOutThenCloses()
    {
        Fixture.Game(Fixture.Player());
        var log = new List<string>();
        var loading = UISystem.ShowPopup<PopupLoading>();
        loading.Show(() => log.Add("in"), () => log.Add("out"));
        var bar = (UnityEngine.UI.Image)Fixture.Field(loading, "img_loading");

        // Timeline: no callback by 0.9 s, the fade-in callback by 1.3 s with the bar part-filled,
        // the fade-out callback by 1.8 s, and the overlay closes by 2.9 s.
        Program.Wait(0.9f);
        Assert.Empty(log);
        Program.Wait(0.4f);
        Assert.Equal(new[] { "in" }, log);
        Assert.InRange(bar.fillAmount, 0.1f, 0.9f);
        Program.Wait(0.5f);
        Assert.Equal(new[] { "in", "out" }, log);
        Assert.True(loading.gameObject.activeSelf);
        Program.Wait(1.1f);
        Assert.False(loading.gameObject.activeSelf);
    }

    // The rules the purchases rest on.

    [Fact]
    public void GoldPaysAtExactlyThePriceAndIsRefusedBelowIt()
    {
        // 180 gold is exactly the torch price: the first buy leaves 0 gold and the second is
        // refused.
        Fixture.Game(Rich(180));
        UISystem.OpenPanel<PanelShop>();
        var torch = Tiles()[11];
        var profile = Testing.GetProfile();

        torch.OnClick();
        Dialog("Purchase Complete", "Thank you for your purchase!");
        torch.OnClick();
        Dialog("Not Enough Gold", "Win matches to earn more gold.");
        Assert.Equal(0, profile.gold);
        // A count of 2 after one purchase means the starting profile already holds one torch.
        Assert.Equal(2, profile.items.Single(i => i.id == "it_torch").value);
    }

    [Fact]
    public void PaidStorePurchaseCreditsEveryKeyOnce()
    {
        var saved = Fixture.Player();
        // Owning one extra ball beforehand shows that a pack adds to the existing entry: the list
        // keeps one entry per id.
        saved.items.Add(new Profile.GameItem { id = "it_extra_ball", value = 1 });
        Fixture.Game(saved);
        UISystem.OpenPanel<PanelShop>();
        try
        {
            AppStore.PaysPurchases = true;
            Tiles()[12].OnClick();
        }
        finally
        {
            // Turning the flag off again in finally keeps store purchases failing in the other
            // tests, even if the click throws.
            AppStore.PaysPurchases = false;
        }
        Dialog("Purchase Complete", "Thank you for your purchase!");
        var profile = Testing.GetProfile();
        Assert.Equal((300, 15), (profile.gold, profile.energy));
        Assert.Equal(new[] { "it_extra_ball:3", "it_sheep:2" }, profile.items.Select(i => i.id + ":" + i.value));
    }

    [Fact]
    public void GoldQuickBuySlotsShowAdOrPriceAndCreditWithoutTheSuccessDialog()
    {
        Fixture.Game(Fixture.Player());
        var quickBuy = UISystem.ShowPopup<PopupQuickBuy>();
        quickBuy.ShowQuickBuy(QuickBuyOption.Gold, false);
        Assert.Equal("More Gold", Fixture.Text(quickBuy, "text_title"));
        var slots = UnityEngine.Object.FindObjectsOfType<PopupQuickBuy_ItemUI>();
        // Only the first slot is an ad slot, shown as "Free". The other two show store prices.
        Assert.Equal(new[] { true, false, false }, slots.Select(s => ((GameObject)Fixture.Field(s, "obj_adsButton")).activeSelf));
        Assert.Equal(new[] { false, true, true }, slots.Select(s => ((GameObject)Fixture.Field(s, "obj_buyButton")).activeSelf));
        Assert.Equal(new[] { "Free", "$0.99", "$2.99" }, slots.Select(s => Fixture.Text(s, "text_price")));

        // The ad slot credits 50 gold and raises no PopupDialog.
        slots[0].Purchase();
        Assert.Equal(50, Testing.GetProfile().gold);
        Assert.Null(UnityEngine.Object.FindObjectOfType<PopupDialog>());
    }
}
