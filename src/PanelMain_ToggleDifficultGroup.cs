/*
 * Toggle group for the difficulty toggles, adding no behavior to UIToggleGroup.
 */
using UnityEngine;

public class PanelMain_ToggleDifficultGroup : UIToggleGroup {
}
