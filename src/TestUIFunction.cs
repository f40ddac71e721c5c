/*
 * Test hooks for the UI, wired up in the Inspector. Each public method drives one serialized panel
 * or popup with fixed sample data.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestUIFunction : MonoBehaviour
{
    [Header("Popup Match Result")]
    [SerializeField]
    PopupMatchResult p;

    [SerializeField]
    PopupSyncFile p1;

    [SerializeField]
    private PanelShop panelShop;

    [SerializeField]
    private ShopItemDataManager shopmanager;

    [SerializeField]
    private PanelCustom panelCustom;

    [SerializeField]
    private DataCenter datacenter;

    [SerializeField]
    private PopupPreviewMatch previewMatch;

    public void ShowWin()
    {
        // The flag passed to Show picks the win or lose view.
        p.Show(true);

        // In ShowWin the score is 5 to 3, and ShowLose reverses it. Only the win view gets a gold
        // amount.
        p.ShowScore(5, 3);
        p.ShowGoldEarn(600);
        p.ShowMyTeamName("Dragon");
        p.ShowOppTeamName("Dwaft");
    }

    public void ShowLose()
    {
        p.Show(false);

        p.ShowScore(3, 5);
        p.ShowMyTeamName("Dragon");
        p.ShowOppTeamName("Dwaft");
    }

    public void Sync()
    {
        p1.Sync();
    }

    public void LoadShop()
    {
        panelShop.SetData(shopmanager);
    }

    public void LoadCustom()
    {
        // The serialized DataCenter is registered through SetInstance before the panel's OnPreOpen
        // is called.
        DataCenter.SetInstance(datacenter);
        panelCustom.OnPreOpen();
    }

    public void LoadPreviewMatch()
    {
        DataCenter.SetInstance(datacenter);
        // The preview is initialised with Camera.main, which needs a camera tagged MainCamera in
        // the scene.
        previewMatch.Init(Camera.main);

        var gameItems = new Dictionary<string, int>();

        gameItems.Add("it_blizzard", 10);
        gameItems.Add("it_torch", 10);
    }
}
