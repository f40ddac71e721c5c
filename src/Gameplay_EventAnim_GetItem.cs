/*
 * Item reward popup. Callers set the icon sprite and the name before showing it, and the name is
 * shown as "1x" followed by it, e.g. "1xBoots".
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Gameplay_EventAnim_GetItem : Gameplay_EventAnimBase
{
    [SerializeField] private Text text_itemName;
    [SerializeField] private Image img_icon;

    public void SetIcon(Sprite spr)
    {
        img_icon.sprite = spr;
    }

    public void SetItemName(string itemName)
    {
        text_itemName.text = string.Format("1x{0}", itemName);
    }
}
