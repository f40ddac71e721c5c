/*
 * Named group of shop items; ShopItemDataManager searches these groups when looking up items by
 * id.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/Shop/Shop Item Collection")]
public class ShopItemCollectionData : Data
{
    public string collectionName;
    public ShopItemData[] items;
}
