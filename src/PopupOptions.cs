/*
 * Two-button confirm popup. ShowDialog sets the title, the body text, both button labels (default
 * "Ok" and "Cancel") and both callbacks. Accept and Cancel each close the popup and then run their
 * own callback once, leaving the other callback stored.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class PopupOptions : UIPopup
{
    [SerializeField] private Text text_title;
    [SerializeField] private Text text_content;
    [SerializeField] private TextMeshProUGUI text_acceptButton;
    [SerializeField] private TextMeshProUGUI text_CancelButton;
    Action onAccept;
    Action onCancel;

    public void ShowDialog(string title, string content, System.Action onAccept, 
        System.Action onCancel = null, string acceptButtonContent = "Ok", string cancelButtonContent="Cancel")
    {
        SetTitle(title);
        SetContent(content);
        SetAcceptCallback(onAccept);
        SetCancelCallback(onCancel);
        text_acceptButton.text = acceptButtonContent;
        text_CancelButton.text = cancelButtonContent;
    }

    public void SetTitle(string title)
    {
        text_title.text = title;
    }

    public void SetContent(string content)
    {
        text_content.text = content;
    }

    public void SetAcceptCallback(System.Action onAccept)
    {
        this.onAccept = onAccept;
    }

    public void SetCancelCallback(System.Action onCancel)
    {
        this.onCancel = onCancel;
    }

    public void Accept()
    {
        // The popup closes before the callback runs, so any UI the callback opens comes after this
        // close.
        Close();
        if (onAccept != null)
        {
            // Cleared before the call, so a callback that shows this popup again keeps its new one.
            Action callback = onAccept;
            onAccept = null;
            callback();
        }
    }

    public void Cancel()
    {
        Close();
        if (onCancel != null)
        {
            // Cleared before the call, as in Accept.
            Action callback = onCancel;
            onCancel = null;
            callback();
        }
    }
}
