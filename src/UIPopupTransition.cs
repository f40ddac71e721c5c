/*
 * Shows and hides popups over a shared list: each show renumbers every popup and blocks its input,
 * then gives input to the shown popup, while a hide gives input back to the last popup in the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPopupTransition : MonoBehaviour
{
    /// <summary>
    /// Set through SetPopupList before any show or hide; this class only reads it and never adds or
    /// removes entries.
    /// </summary>
    List<UIPopup> popupList;

    public void SetPopupList(List<UIPopup> popupList)
    {
        this.popupList = popupList;
    }

    public virtual void ShowPopup(UIPopup popup)
    {
        popup.OnPreOpen();
        popup.gameObject.SetActiveSelf(true);

        RedrawPopup();

        popup.EnableCheckingInteract(true);

        popup.OnPostOpen();
    }

    protected void RedrawPopup()
    {
        // Orders start at 1 and follow list order, so three popups get 1, 2 and 3, and the last
        // entry draws on top.
        int drawingOrder = 1;

        for (int i = 0; i < popupList.Count; i++)
        {
            popupList[i].EnableCheckingInteract(false);
            popupList[i].SetDrawingOrder(drawingOrder + i);
        }
    }

    public virtual void HidePopup(UIPopup popup, bool destroy = false)
    {
        popup.OnPreClose();

        HandleHidePopup(popup, destroy);
    }

    protected void HandleHidePopup(UIPopup popup, bool destroy)
    {
        if (destroy)
        {
            Destroy(popup.gameObject);
        }
        else
        {
            popup.gameObject.SetActiveSelf(false);
        }

        //Active top popup
        if (popupList.Count > 0)
        {
            popupList[popupList.Count - 1].EnableCheckingInteract(true);
        }
    }
}
