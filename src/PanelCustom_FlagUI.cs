/*
 * One cell in the flag picker: it shows a flag sprite, keeps its id, switches between selected and
 * normal visuals, and reports clicks to the PanelCustom given through SetRoot.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelCustom_FlagUI : MonoBehaviour {
    [SerializeField] Image img_flag;
    [SerializeField] GameObject selectedObj;
    [SerializeField] GameObject normalObj;

    public string FlagId
    {
        get
        {
            return flagId;
        }
    }

    PanelCustom root;
    string flagId;

    public void SetRoot(PanelCustom root)
    {
        this.root = root;
    }

    public void SetFlag(string id, Sprite spr)
    {
        img_flag.sprite = spr;
        flagId = id;
    }

    public void SetSelected(bool selected)
    {
        // The two visual objects are set to opposite states, so exactly one is active.
        selectedObj.SetActiveSelf(selected);
        normalObj.SetActiveSelf(!selected);
    }

    public void OnClick()
    {
        // Clicks that arrive before SetRoot is called are ignored.
        if (root != null)
        {
            root.OnSelect(this);
        }
    }
}
