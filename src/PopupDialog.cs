/*
 * Message popup with a title and body text that runs an optional callback once, when it closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupDialog : UIPopup
{
    [SerializeField] private Text text_title;
    [SerializeField] private Text text_content;

    System.Action onClose;

    public void ShowDialog(string title, string content, System.Action onClose = null)
    {
        SetTitle(title);
        SetContent(content);
        SetCloseCallback(onClose);
    }
    public void SetTitle(string title)
    {
        text_title.text = title;
    }

    public void SetContent(string content)
    {
        text_content.text = content;
    }

    public void SetCloseCallback(System.Action onClose)
    {
        this.onClose = onClose;
    }

    public override void OnPreClose()
    {
        if(onClose != null)
        {
            onClose();
            // Clearing it after the call means a later close of the same popup runs nothing until
            // a new ShowDialog or SetCloseCallback supplies a callback.
            onClose = null;
        }
    }
}
