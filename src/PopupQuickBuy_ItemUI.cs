/*
 * Displays one shop item in the quick-buy popup and sends its purchase click back to the owning
 * PopupQuickBuy, which reads the item through the Item property.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupQuickBuy_ItemUI : MonoBehaviour {

    [SerializeField]
    private Image img_icon;
    [SerializeField]
    private TextMeshProUGUI text_itemTitle;

    [SerializeField]
    private GameObject obj_adsButton;
    [SerializeField]
    private GameObject obj_buyButton;

    [SerializeField]
    private TextMeshProUGUI text_price;

    private ShopItemData item;

    [SerializeField]
    private PopupQuickBuy root;

    public ShopItemData Item {
        get {
            return item;
        }
    }

    /// <summary>
    /// Exactly one of the ads and buy buttons is active, chosen by purchaseByAds; the price is
    /// shown as stored text, with no formatting.
    /// </summary>
    public void SetItem(ShopItemData item) {
        this.item = item;
        img_icon.sprite = item.icon;
        img_icon.SetNativeSize();
        text_itemTitle.text = item.packName;
        obj_adsButton.SetActiveSelf(item.purchaseByAds);
        obj_buyButton.SetActiveSelf(!item.purchaseByAds);
        text_price.text = item.price;
    }

    /// <summary>
    /// root is assigned in the inspector.
    /// </summary>
    public void Purchase() {
        root.Purchase(this);
    }

}
