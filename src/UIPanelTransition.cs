/*
 * Switches from one panel to another by calling each panel's lifecycle hooks around the activation
 * changes, then reports the new panel to a single registered callback.
 */
using UnityEngine;

public class UIPanelTransition : MonoBehaviour
{
    public delegate void OnPanelTransistionComplete(UIPanel current);

    OnPanelTransistionComplete panelTransistionCompleteCb;

    public void SetPanelTransitionCompleteCallback(OnPanelTransistionComplete callback)
    {
        panelTransistionCompleteCb = callback;
    }

    /// <summary>
    /// Either panel may be null; both pre-hooks run before either activation call, and both
    /// post-hooks run after them, ending with the callback receiving 'to'.
    /// </summary>
    public virtual void TransitionPanel(UIPanel from, UIPanel to)
    {
        if (from != null)
        {
            from.OnPreClose();
        }

        if (to != null)
        {
            to.OnPreOpen();
        }

        if (from != null)
        {
            from.gameObject.SetActiveSelf(false);
        }
        
        if (to != null)
        {
            to.gameObject.SetActiveSelf(true);
        }

        if (from != null)
        {
            from.OnPostClose();
        }

        if (to != null)
        {
            to.OnPostOpen();
        }

        if (panelTransistionCompleteCb != null)
        {
            panelTransistionCompleteCb(to);
        }
    }    
}
