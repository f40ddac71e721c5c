/*
 * Shop lookups that go through the serialized collections. GetCollection matches a collection's
 * codeId. Get overrides the base lookup to search every collection's items, skipping inactive ones
 * and returning the first codeId match, or null.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/Shop/Shop Item Manager")]
public class ShopItemDataManager : DataManagerGeneric<ShopItemData>
{
    [SerializeField] private ShopItemCollectionData[] collections;

    public ShopItemCollectionData[] Collections
    {
        get
        {
            return collections;
        }
    }

    public ShopItemCollectionData GetCollection(string id)
    {
        for (int i = 0; i < collections.Length; i++)
        {
            if (collections[i].codeId.Equals(id))
            {
                return collections[i];
            }
        }
        return null;
    }

    public override ShopItemData Get(string id)
    {
        for (int i = 0; i < collections.Length; i++)
        {
            ShopItemCollectionData collection = collections[i];
            for (int j = 0; j < collection.items.Length; j++)
            {
                // An item listed in several collections resolves to its first active occurrence.
                if (collection.items[j].active && collection.items[j].codeId.Equals(id))
                {
                    return collection.items[j];
                }
            }
        }
        return null;
    }
}
