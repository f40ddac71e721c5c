/*
 * A difficulty toggle that swaps its background between the on and off sprites each time its
 * toggle state changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupSelectLevel_DifficultyElement : UIToggleElement {

    [SerializeField]
    private Sprite spr_on;
    [SerializeField]
    private Sprite spr_off;

    [SerializeField]
    private Image img_bg;

    protected override void OnToggle(bool toggle) {
        img_bg.sprite = toggle ? spr_on : spr_off;
    }
}
