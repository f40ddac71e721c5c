/*
 * Asset describing one game item: name, icon, description, effect key, gold price and whether it
 * is offered. Its restrictMode is used by GameItemDataManager to filter items by gameplay mode.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/Game Item/Game Item Data")]
public class GameItemData : Data
{
    public string itemName;
    public Sprite icon;
    [TextArea] public string description;
    public string effect;
    public bool active;
    public RestrictMode restrictMode;
    public int goldPrice;
}
