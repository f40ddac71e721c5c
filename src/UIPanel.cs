/*
 * Base component for a UI panel: Init binds the sibling Canvas to the UI camera and then calls
 * OnInit, and subclasses override the open, close and physical-button hooks.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanel : MonoBehaviour
{
    public string panelName;

    protected Camera uiCamera;

    public void Init(Camera uiCamera)
    {
        this.uiCamera = uiCamera;
        GetComponent<Canvas>().worldCamera = uiCamera;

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

    public virtual void OnPostClose()
    {

    }

    public virtual void OnPhysicButtonDown()
    {

    }
}
