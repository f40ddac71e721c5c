/*
 * Buys a shop item by ads, gold or in-app purchase, and on success adds the item's gold, energy
 * and it_ items to the profile, raises OnProfileChanged and saves. Gold purchases finish at once.
 * Ad and in-app purchases finish later in callbacks, so the item waits in the data field between
 * MakePurchase and the callback. In-app results come back as a product id, and the item is looked
 * up again from ShopDatas by that id.
 */
using UnityEngine;

public class PurchaseFunction : BaseFunctionalGeneric<Profile>
{
    protected ShopItemData data;
    private bool showSuccessPurchaseCallback;
    protected override void OnSetAsset()
    {

    }

    public void MakePurchase(ShopItemData itemData, bool showSuccessPurchaseCallback = true)
    {
        this.data = itemData;
        this.showSuccessPurchaseCallback = showSuccessPurchaseCallback;
        // Any other purchaseMode does nothing.
        switch (itemData.purchaseMode)
        {
            case PurchaseMode.Ads:
                ThirdPartySystem.Get<VideoAds>().WatchVideo(OnPurchase);
                break;
            case PurchaseMode.Gold:
                // Not having enough gold only shows a dialog; nothing is deducted or granted.
                if (asset.gold < itemData.goldPrice)
                {
                    UISystem.ShowPopup<PopupDialog>().ShowDialog(LocalizationManager.GetLocaleString("not_enough_gold"), LocalizationManager.GetLocaleString("earn_more_gold"));
                }
                else
                {
                    asset.gold -= itemData.goldPrice;
                    UISystem.ShowPopup<PopupDialog>().ShowDialog(LocalizationManager.GetLocaleString("buy_comp"), LocalizationManager.GetLocaleString("thanks_buy"));
                    ManagePurchaseCompleted();
                }
                break;
            case PurchaseMode.IAP:
                InappPurchase inappPurchase = ThirdPartySystem.Get<InappPurchase>();
                // Handlers are attached for each purchase, and whichever callback fires first
                // removes both, so one result is handled once.
                inappPurchase.onPurchaseComplete += IapPurchase_onPurchaseComplete;
                inappPurchase.onPurchaseFailed += IapPurchase_onPurchaseFailed;
                inappPurchase.BuyProduct(itemData.codeId);
                break;
        }
    }

    private void IapPurchase_onPurchaseFailed(string obj)
    {
        InappPurchase inappPurchase = ThirdPartySystem.Get<InappPurchase>();
        inappPurchase.onPurchaseComplete -= IapPurchase_onPurchaseComplete;
        inappPurchase.onPurchaseFailed -= IapPurchase_onPurchaseFailed;
        OnPurchase(false);
    }

    private void IapPurchase_onPurchaseComplete(string obj)
    {
        InappPurchase inappPurchase = ThirdPartySystem.Get<InappPurchase>();
        inappPurchase.onPurchaseComplete -= IapPurchase_onPurchaseComplete;
        inappPurchase.onPurchaseFailed -= IapPurchase_onPurchaseFailed;
        // The product id from the store picks the granted item and replaces data; an id unknown to
        // ShopDatas is treated as a failed purchase.
        ShopItemData shopData = DataCenter.Instance.ShopDatas.Get(obj);
        if (shopData != null)
        {
            this.data = shopData;
            OnPurchase(true);
        }
        else
        {
            OnPurchase(false);
        }
    }

    /// <summary>
    /// Adds to an item count floored at 0, and creates the entry when it is missing.
    /// </summary>
    public void ModifyItem(string id, int amount)
    {
        for (int i = 0; i < asset.items.Count; i++)
        {
            if (asset.items[i].id.Equals(id))
            {
                asset.items[i].value += amount;
                if (asset.items[i].value < 0)
                {
                    asset.items[i].value = 0;
                }
                return;
            }
        }
        asset.items.Add(new Profile.GameItem()
        {
            id = id,
            value = amount > 0 ? amount : 0
        });
    }

    /// <summary>
    /// Keys are matched in lowercase here ("gold", "energy"), and other keys without "it_" are
    /// ignored. Energy is added without a cap.
    /// </summary>
    private void ManagePurchaseCompleted()
    {
        if (data == null)
        {
            return;
        }
        for (int i = 0; i < data.items.Length; i++)
        {
            if (data.items[i].key.Equals("gold"))
            {
                asset.gold += data.items[i].value;
            }
            else if (data.items[i].key.Equals("energy"))
            {
                asset.energy += data.items[i].value;
            }
            else if (data.items[i].key.Contains("it_"))
            {
                ModifyItem(data.items[i].key, data.items[i].value);
            }
        }
        Profile.OnProfileChanged?.Invoke();
        ProfileSystem.Instance.SaveLocalProfile();
    }

    private void OnPurchase(bool isCompleted)
    {
        if (isCompleted)
        {
            // This flag only hides the success dialog; the items are granted either way.
            if(showSuccessPurchaseCallback)
            {
                UISystem.ShowPopup<PopupDialog>().ShowDialog(LocalizationManager.GetLocaleString("buy_comp"), LocalizationManager.GetLocaleString("thanks_buy"));
            }
            
            ManagePurchaseCompleted();
        }
        else
        {
            UISystem.ShowPopup<PopupDialog>().ShowDialog(LocalizationManager.GetLocaleString("buy_fail"), LocalizationManager.GetLocaleString("pls_try_again"));
        }
    }
}
