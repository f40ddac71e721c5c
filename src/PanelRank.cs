/*
 * Panel with no behavior of its own beyond the UIPanel base.
 */
using UnityEngine;

public class PanelRank : UIPanel {
}
