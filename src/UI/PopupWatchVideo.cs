using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers a rewarded video. Each answer closes the popup first, then runs its callback once, so
/// the callback can open another popup.
/// </summary>
public class PopupWatchVideo : UIPopup
{
    [SerializeField] private Text text_title;
    [SerializeField] private Text text_content;
    [SerializeField] private Image img_icon;
    /// <summary>
    /// The icon is picked by sprite name, e.g. "gift" or "ball".
    /// </summary>
    [SerializeField] private Sprite[] icons;

    private Action onWatched;
    private Action onNo;
    private Action onClose;

    public void ShowDialog(string title, string content, string icon, Action onWatched, Action onNo, Action onClose)
    {
        text_title.text = title;
        text_content.text = content;
        img_icon.sprite = Array.Find(icons, sprite => sprite.name == icon);
        this.onWatched = onWatched;
        this.onNo = onNo;
        this.onClose = onClose;
    }

    /// <summary>
    /// A finished video runs onWatched; a skipped or failed one counts as closing the dialog.
    /// </summary>
    public void Watch()
    {
        ThirdPartySystem.Get<VideoAds>().WatchVideo(watched => Answer(watched ? onWatched : onClose));
    }

    public void No()
    {
        Answer(onNo);
    }

    public void CloseDialog()
    {
        Answer(onClose);
    }

    private void Answer(Action callback)
    {
        Close();
        onWatched = null;
        onNo = null;
        onClose = null;
        if (callback != null)
        {
            callback();
        }
    }
}
