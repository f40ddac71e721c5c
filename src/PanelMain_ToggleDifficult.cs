/*
 * Swaps a toggle's background sprite between the selected and deselected versions whenever it
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class PanelMain_ToggleDifficult : UIToggleElement {
    [SerializeField] Sprite spr_selected;
    [SerializeField] Sprite spr_deselected;

    [SerializeField] Image img_bg;

    protected override void OnToggle(bool toggle)
    {
        img_bg.sprite = toggle ? spr_selected : spr_deselected;
    }

}
