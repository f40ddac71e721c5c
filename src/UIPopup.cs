/*
 * Base component for a popup canvas that a popup transition stacks and renumbers: Init optionally
 * binds the UI camera, caches the raycaster and canvas, then calls OnInit, and Close hands the
 * popup to UISystem.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup : MonoBehaviour
{
    GraphicRaycaster raycaster;

    protected Canvas canvas;

    [SerializeField]
    bool ignoreCamera;
    [SerializeField]
    bool ignoreAutoSorting;

    protected Camera uiCamera;

    /// <summary>
    /// Turns the GraphicRaycaster on or off so that only the popup allowed input receives it; Init
    /// must run first, or raycaster is null.
    /// </summary>
    public void EnableCheckingInteract(bool enable)
    {
        if (enable)
        {
            if (!raycaster.enabled)
            {
                raycaster.enabled = true;
            }
        }
        else
        {
            if (raycaster.enabled)
            {
                raycaster.enabled = false;
            }
        }
    }

    public void SetDrawingOrder(int order)
    {
        // Popups flagged ignoreAutoSorting keep their own sortingOrder when the stack renumbers
        // them.
        if (!ignoreAutoSorting)
        {
            canvas.sortingOrder = order;
        }
    }

    public void SetDrawOnTop()
    {
        transform.SetAsLastSibling();
    }

    public void Init(Camera uiCamera)
    {
        if (!ignoreCamera)
        {
            GetComponent<Canvas>().worldCamera = uiCamera;
        }

        this.uiCamera = uiCamera;
        raycaster = GetComponent<GraphicRaycaster>();
        canvas = GetComponent<Canvas>();
        OnInit();
    }
    protected virtual void OnInit()
    {

    }

    public virtual void OnPreOpen()
    {

    }

    public virtual void OnPostOpen()
    {

    }

    public virtual void OnPreClose()
    {

    }

    public void Close()
    {
        UISystem.ClearPopup(this);
    }

}
