/*
 * Concrete toggle group for the difficulty buttons, adding nothing to UIToggleGroup.
 */
using UnityEngine;

public class PopupSelectLevel_DifficultyGroup : UIToggleGroup
{

}
