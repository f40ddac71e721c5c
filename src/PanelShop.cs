/*
 * Builds the shop's scrolling list from the shop data each time the panel opens, and hands a
 * tapped item to the purchase function. SetData clears the rows left from the last opening and
 * places a header for each collection. Under each header it lays out the active items three to a
 * row, moving a position cursor down by fixed heights. Each item card is given a reference back to
 * this panel, so tapping it calls Purchase here.
 */
using System.Collections.Generic;
using UnityEngine;


public class PanelShop : UIPanel
{
    [SerializeField] private GameObject obj_itemUI;
    [SerializeField] private GameObject obj_collectionUI;
    [SerializeField] private float collectionTitleHeight;
    [SerializeField] private float itemHeight;
    [SerializeField] private Transform anchor;
    [SerializeField] private Transform root;
    [SerializeField] private UnityEngine.UI.ScrollRect rect;
    protected override void OnInit()
    {
    }

    public override void OnPreOpen()
    {
        SetData(DataCenter.Instance.ShopDatas);
        rect.verticalNormalizedPosition = 1;

        UISystem.CloseAllPopups();
    }

    public void SetData(ShopItemDataManager mng)
    {
        // The root stays hidden while old rows are destroyed and new ones are cloned, and is shown
        // again once the layout is finished.
        root.gameObject.SetActiveSelf(false);
        // The rows of an earlier opening go, so the shop is not laid out twice.
        foreach (Transform child in root)
        {
            Destroy(child.gameObject);
        }

        Vector2 curPos = Vector2.zero;
        ShopItemCollectionData[] collections = mng.Collections;


        // The template's x offset sets the column spacing, so columns sit at -width, 0 and +width
        // for l = 0, 1 and 2.
        float width = Mathf.Abs(obj_itemUI.transform.localPosition.x);
        for (int i = 0; i < collections.Length; i++)
        {
            curPos.x = 0;
            var col = this.CloneObject<PanelShop_CollectionUI>(obj_collectionUI, root);
            col.SetHeader(collections[i].collectionName);
            col.transform.localPosition = curPos;
            curPos.y -= collectionTitleHeight;

            // Inactive items are removed from a new list, so the collection's own item data is
            // left unchanged.
            var items = new List<ShopItemData>(collections[i].items);
            for (int t = 0; t < items.Count; t++)
            {
                if (!items[t].active)
                {
                    items.RemoveAt(t);
                    // Stepping back keeps the index on the item that slid into the removed slot.
                    t--;
                }
            }

            // This rounds Count/3 up, so 7 items give 6/3+1 = 3 rows. An empty collection gives
            // (-1)/3+1 = 1, because integer division truncates toward zero; the break at the top
            // of the row loop then ends it without moving the cursor.
            int rows = (items.Count - 1)/3 + 1;
            int k = 0;
            for(int j=0;j<rows;j++)
            {
                if (k >= items.Count) break;
                for(int l=0;l<3;l++)
                {
                    if (k >= items.Count) break;
                    var item = items[k];
                    var itemUI = this.CloneObject<PanelShop_ItemUI>(obj_itemUI, root);                    
                    curPos.x = (l-1) * width;
                    itemUI.transform.localPosition = curPos;
                    itemUI.SetRoot(this);
                    itemUI.SetItem(item);
                    k++;
                }
                // Every row moves the cursor down by a full itemHeight, even when the row holds
                // only one or two items.
                curPos.y -= itemHeight;
            }
        }

        root.gameObject.SetActiveSelf(true);
    }

    private T CloneObject<T>(GameObject template, Transform root) where T : MonoBehaviour
    {
        return GameObject.Instantiate<GameObject>(template, root).GetComponent<T>();
    }

    public void Purchase(PanelShop_ItemUI purchaseUI)
    {
        PurchaseFunction pFunc = FunctionCenter.Get<PurchaseFunction>();
        pFunc.Set(Testing.GetProfile());
        pFunc.MakePurchase(purchaseUI.ItemData, true);
    }
}
