/*
 * One item slot in the gameplay bar: it shows an item's icon and owned count, and sends clicks to
 * the PanelGameplay given through SetRoot.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PanelGameplay_ItemUI : MonoBehaviour
{
    PanelGameplay root;
    [SerializeField]
    Image img_itemIcon;
    [SerializeField]
    Button btn_item;
    [SerializeField]
    TextMeshProUGUI text_useTime;

    GameItemData itemData;
    public GameItemData ItemData
    {
        get
        {
            return itemData;
        }
    }

    public void SetRoot(PanelGameplay root)
    {
        this.root = root;
    }

    public void SetItemData(GameItemData itemData, int useTimes = 0)
    {
        this.itemData = itemData;
        // Null data empties the slot's icon and text and leaves the button state as it was.
        if (itemData == null)
        {
            img_itemIcon.enabled = false;
            text_useTime.text = string.Empty;
        }
        else
        {
            btn_item.interactable = true;
            img_itemIcon.enabled = true;
            img_itemIcon.sprite = itemData.icon;
            // A count of zero or less shows a plus sign; clicking such a slot leads PanelGameplay
            // to offer a quick buy.
            if (useTimes <= 0)
            {
                text_useTime.text = "+";
            }
            else
            {
                text_useTime.text = useTimes.ToString();
            }
        }

    }

    public void SetActive(bool active)
    {
        gameObject.SetActiveSelf(active);
    }

    public void SetInteraction(bool interaction)
    {
        btn_item.interactable = interaction;
    }


    public void OnClick()
    {
        // SetRoot must have been called first; PanelGameplay does this in OnInit.
        root.UseItem(this);
    }
}
