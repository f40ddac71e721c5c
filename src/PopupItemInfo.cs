/*
 * Shows a game item's name, localized description and icon. The display mode picks the buttons:
 * the close button for INFO_ONLY, the shop link for LINK_TO_SHOP, and neither for QUICK_BUY.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupItemInfo : UIPopup
{
    [SerializeField] private Text text_itemName;
    [SerializeField] private Text text_itemDescription;
    [SerializeField] private Image img_itemIcon;
    [SerializeField] private GameObject obj_close;
    [SerializeField] private GameObject obj_gotoShop;
    public enum DisplayMode
    {
        LINK_TO_SHOP, INFO_ONLY, QUICK_BUY
    }

    public void Show(GameItemData itemData, DisplayMode mode)
    {
        text_itemName.text = itemData.itemName;
        // The description is stored as a localization key and looked up here, while the name is
        // shown exactly as stored.
        text_itemDescription.text = LocalizationManager.GetLocaleString(itemData.description);
        img_itemIcon.sprite = itemData.icon;
        obj_close.SetActiveSelf(mode == DisplayMode.INFO_ONLY);
        obj_gotoShop.SetActiveSelf(mode == DisplayMode.LINK_TO_SHOP);
    }

    public void GotoShop()
    {
        // This popup closes before the shop panel opens.
        Close();
        UISystem.OpenPanel<PanelShop>();
    }
}
