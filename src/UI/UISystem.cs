using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the scene's panels and popups. One panel is open at a time; popups stack on top of it in
/// the order they were shown, and only the top one takes input. Callers use the static members,
/// which work off the instance set in Awake.
/// </summary>
public class UISystem : MonoBehaviour
{
    private static UISystem instance;

    #region Properties

    [SerializeField] private Camera uiCamera;
    [SerializeField] private GameObject sharedUI;
    [SerializeField] private UIPanelTransition panelTransition;
    [SerializeField] private UIPopupTransition popupTransition;
    [SerializeField] private UIPanel[] panels;
    [SerializeField] private UIPopup[] popups;

    private UIPanel currentPanel;
    /// <summary>
    /// Open popups, bottom first. The popup transition reads the same list.
    /// </summary>
    private readonly List<UIPopup> openPopups = new List<UIPopup>();

    public static Camera UICamera
    {
        get { return instance.uiCamera; }
    }

    public static GameObject SharedUI
    {
        get { return instance.sharedUI; }
    }

    #endregion

    private void Awake()
    {
        instance = this;
        popupTransition.SetPopupList(openPopups);
        panelTransition.SetPanelTransitionCompleteCallback(panel => currentPanel = panel);

        // Every panel and popup is set up once and starts closed.
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].Init(uiCamera);
            panels[i].gameObject.SetActiveSelf(false);
        }
        for (int i = 0; i < popups.Length; i++)
        {
            popups[i].Init(uiCamera);
            popups[i].gameObject.SetActiveSelf(false);
        }
    }

    private void Update()
    {
        // The device back button goes to the open panel.
        if (Input.GetKeyDown(KeyCode.Escape) && currentPanel != null)
        {
            currentPanel.OnPhysicButtonDown();
        }
    }

    #region Panels

    /// <summary>
    /// Switches from the open panel to T's; an already open panel is returned as it is.
    /// </summary>
    public static T OpenPanel<T>() where T : UIPanel
    {
        T panel = GetPanel<T>();
        if (panel != instance.currentPanel)
        {
            instance.panelTransition.TransitionPanel(instance.currentPanel, panel);
        }
        return panel;
    }

    public static T GetPanel<T>() where T : UIPanel
    {
        for (int i = 0; i < instance.panels.Length; i++)
        {
            if (instance.panels[i] is T)
            {
                return (T)instance.panels[i];
            }
        }
        return null;
    }

    #endregion

    #region Popups

    /// <summary>
    /// Shows T's popup on top of the others. A popup that is already open is closed first, so it
    /// opens again on top and its open and close hooks stay paired.
    /// </summary>
    public static T ShowPopup<T>() where T : UIPopup
    {
        T popup = null;
        for (int i = 0; i < instance.popups.Length && popup == null; i++)
        {
            popup = instance.popups[i] as T;
        }

        ClearPopup(popup);
        instance.openPopups.Add(popup);
        instance.popupTransition.ShowPopup(popup);
        return popup;
    }

    /// <summary>
    /// Closes an open popup (UIPopup.Close); a closed one is left alone. It leaves the list before
    /// it hides, so the popup below it takes input again.
    /// </summary>
    public static void ClearPopup(UIPopup popup)
    {
        if (instance.openPopups.Remove(popup))
        {
            instance.popupTransition.HidePopup(popup);
        }
    }

    public static void CloseAllPopups()
    {
        UIPopup[] open = instance.openPopups.ToArray();
        for (int i = open.Length - 1; i >= 0; i--)
        {
            ClearPopup(open[i]);
        }
    }

    #endregion

    /// <summary>
    /// Blocks or restores input on the open panel and the top popup (the only popup that takes
    /// input).
    /// </summary>
    public static void EnableInteraction(bool enable)
    {
        if (instance.currentPanel != null)
        {
            instance.currentPanel.GetComponent<GraphicRaycaster>().enabled = enable;
        }
        if (instance.openPopups.Count > 0)
        {
            instance.openPopups[instance.openPopups.Count - 1].EnableCheckingInteract(enable);
        }
    }
}
