/*
 * Confirms buying one game item for gold. Show stores the item and two callbacks, then draws the
 * price as cost/current gold, in red when the player is short. Purchase spends the gold at once
 * when there is enough. When there is not, it opens the gold quick-buy popup and listens for
 * profile changes, finishing the purchase as soon as gold reaches the price. OnPreClose drops the
 * listener and both callbacks, so nothing fires after the popup has closed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class PopupItemQuickBuy : UIPopup
{
    [SerializeField] private TextMeshProUGUI text_desc;
    [SerializeField] private string descFormat;
    [SerializeField] private Image img_itemIcon;
    [SerializeField] private TextMeshProUGUI text_price;
    Action OnPurchaseCompleted;
    Action OnPurchaseCancel;
    GameItemData itemData;
    
    PopupQuickBuy quickBuy;

    public void Show(GameItemData itemData, Action OnPurchaseCompleted, Action OnPurchaseCancel)
    {
        this.OnPurchaseCompleted = OnPurchaseCompleted;
        this.OnPurchaseCancel = OnPurchaseCancel;
        this.itemData = itemData;
        ShowInfo(itemData);
    }

    private void ShowInfo(GameItemData itemData)
    {
        img_itemIcon.sprite = itemData.icon;
        Profile profile = Testing.GetProfile();
        // With a price of 100, gold 150 shows "100/150" and gold 60 shows
        // "100/<color=red>60</color>", which TextMeshPro renders as red rich text.
        if (profile.gold >= itemData.goldPrice)
            text_price.text = string.Format("{0}/{1}", itemData.goldPrice, profile.gold);
        else
            text_price.text = string.Format("{0}/<color=red>{1}</color>", itemData.goldPrice, profile.gold);
        // descFormat is a format string in which {0} is replaced by the item's name.
        text_desc.text = string.Format(descFormat, itemData.itemName);
    }

    public void Purchase()
    {
        ProfileFunction pf = FunctionCenter.Get<ProfileFunction>();
        Profile profile = Testing.GetProfile();
        pf.Set(profile);

        if (profile.gold >= itemData.goldPrice)
        {
            // Buy and close
            profile.gold -= itemData.goldPrice;
            // Done is called after the gold has been taken from the profile passed to Set.
            pf.Done();
            if (OnPurchaseCompleted != null)
                OnPurchaseCompleted();

            Close();
        }
        else
        {
            // Unsubscribed in OnPreClose, so the wait for gold ends when this popup closes; a second
            // press waits only once.
            Profile.OnProfileChanged -= OnProfileChanged;
            // The handler completes the purchase on its own once a top-up brings gold up to the
            // price.
            Profile.OnProfileChanged += OnProfileChanged;
            // Popup quickBuy
            quickBuy = UISystem.ShowPopup<PopupQuickBuy>();
            quickBuy.ShowQuickBuy(QuickBuyOption.Gold, false);
        }
    }

    public override void OnPreClose()
    {
        Profile.OnProfileChanged -= OnProfileChanged;
        quickBuy = null;
        OnPurchaseCancel = null;
        OnPurchaseCompleted = null;
    }

    private void OnProfileChanged()
    {
        ProfileFunction pf = FunctionCenter.Get<ProfileFunction>();
        Profile profile = Testing.GetProfile();
        pf.Set(profile);

        // The price text is refreshed first, so a change that still leaves the player short shows
        // the new gold total.
        if (profile.gold >= itemData.goldPrice)
            text_price.text = string.Format("{0}/{1}", itemData.goldPrice, profile.gold);
        else
            text_price.text = string.Format("{0}/<color=red>{1}</color>", itemData.goldPrice, profile.gold);

        if (profile.gold >= itemData.goldPrice)
        {
            // Show stuff and close
            profile.gold -= itemData.goldPrice;
            pf.Done();
            if (OnPurchaseCompleted != null)
                OnPurchaseCompleted();
            if (quickBuy != null)
                quickBuy.Close();
            Close();
        }
    }

    public void CancelPurchase()
    {
        // The cancel callback runs before Close, because OnPreClose clears it.
        if (OnPurchaseCancel != null)
            OnPurchaseCancel();
        Close();
    }
}
