/*
 * Draws one item card in the shop. SetItem stores the data and draws the icon, background, name
 * and price. The info button appears only when the item names a game item to explain. A tap is
 * sent back to the panel set by SetRoot, which makes the purchase; the info button opens an
 * item-info popup instead.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class PanelShop_ItemUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text_name;
    [SerializeField] private TextMeshProUGUI text_price;
    [SerializeField] private Image img_icon;
    [SerializeField] private Image img_background;
    [SerializeField] private GameObject obj_buttonInfo;

    private ShopItemData itemData;
    private PanelShop root;

    public ShopItemData ItemData { get { return itemData; } }

    public void SetRoot(PanelShop root)
    {
        this.root = root;
    }

    public void Init()
    {
        // RefreshGraphic reads itemData without a null check, so Init redraws only once an item
        // has been set.
        if(itemData != null)
        {
            RefreshGraphic();
        }
    }
    
    public void OnClick()
    {
        // root must already be set by SetRoot, as PanelShop does for every card it clones.
        root.Purchase(this);
    }

    public void SetItem(ShopItemData data)
    {
        this.itemData = data;
        RefreshGraphic();
    }

    public void RefreshGraphic()
    {
        img_icon.sprite = itemData.icon;
        img_icon.SetNativeSize();
        img_background.sprite = itemData.background;
        text_name.text = itemData.packName;
        // Ads and IAP items show the price string exactly as stored. Gold items show the number
        // with a G suffix, so 250 becomes "250 G". Any other mode leaves the price text as it was.
        switch(itemData.purchaseMode)
        {
            case PurchaseMode.Ads:
            case PurchaseMode.IAP:
                text_price.text = itemData.price;
                break;

            case PurchaseMode.Gold:
                text_price.text = string.Format("{0} G", itemData.goldPrice);
                break;
        }

        obj_buttonInfo.SetActiveSelf(!string.IsNullOrEmpty(itemData.helpGameItemId));
    }

    public void OnClick_Info()
    {
        var gameItemDatas = DataCenter.Instance.GameItemDatas;
        var gameItem = gameItemDatas.Get(itemData.helpGameItemId);
        UISystem.ShowPopup<PopupItemInfo>().Show(gameItem, PopupItemInfo.DisplayMode.INFO_ONLY);
    }
}
