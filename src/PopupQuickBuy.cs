/*
 * Fills a fixed set of item slots with the shop collection for gold or energy, and forwards a
 * slot's purchase to PurchaseFunction with the current profile. The success-callback flag given to
 * ShowQuickBuy is kept for the purchases that follow.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupQuickBuy : UIPopup {

    [SerializeField]
    private Text text_title;

    [SerializeField]
    private string more_gold_locale;
    [SerializeField]
    private string more_energy_locale;
    [SerializeField]
    private string gold_collection;
    [SerializeField]
    private string energy_collection;

    [SerializeField]
    private PopupQuickBuy_ItemUI[] itemUIs;

    /// <summary>
    /// Remembered from ShowQuickBuy and passed to every purchase until the next ShowQuickBuy call.
    /// </summary>
    private bool showSuccessPurchaseCallback;

    public void VisitShop() {
        UISystem.OpenPanel<PanelShop>();
        Close();
    }

    public void ShowQuickBuy(QuickBuyOption option, bool showSuccessPurchaseCallback = true) {
        this.showSuccessPurchaseCallback = showSuccessPurchaseCallback;
        ShopItemDataManager shopDM = DataCenter.Instance.ShopDatas;
        ShopItemData[] itemDatas = null;
        // Each option picks an inspector-set locale key for the title and a shop collection name.
        switch (option) {
            case QuickBuyOption.Gold:
                text_title.text = LocalizationManager.GetLocaleString(more_gold_locale);
                itemDatas = shopDM.GetCollection(gold_collection).items;
                break;
            case QuickBuyOption.Energy:
                text_title.text = LocalizationManager.GetLocaleString(more_energy_locale);
                itemDatas = shopDM.GetCollection(energy_collection).items;
                break;
        }

        // Slots are filled by index, so the collection must not hold more items than itemUIs; any
        // spare slots keep their previous content.
        for (int i = 0; i < itemDatas.Length; i++) {
            itemUIs[i].SetItem(itemDatas[i]);
        }
    }

    public void Purchase(PopupQuickBuy_ItemUI itemUI) {
        ManagePurchase(itemUI.Item);
    }

    private void ManagePurchase(ShopItemData itemData) {
        PurchaseFunction purchaser = FunctionCenter.Get<PurchaseFunction>();
        
        // The purchaser is bound to the current profile on every purchase, before MakePurchase
        // runs.
        purchaser.Set(Testing.GetProfile());
        purchaser.MakePurchase(itemData, showSuccessPurchaseCallback);
    }

}
