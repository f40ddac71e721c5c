/*
 * Shop pack asset: its contents as key/value pairs, its art, and how it is bought (price string,
 * gold price, ads or purchase mode). ShopItemDataManager.Get skips inactive packs.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/Shop/Shop Item")]
public class ShopItemData : Data
{
    public string packName;
    public Sprite icon, background;
    public Item[] items;
    public string price;
    public bool isIAPItem;
    public int goldPrice;
    public bool purchaseByAds;
    public PurchaseMode purchaseMode;
    public string helpGameItemId;
    public bool active = true;

    [System.Serializable]
    public class Item
    {
        public string key;
        public int value;
    }
}
