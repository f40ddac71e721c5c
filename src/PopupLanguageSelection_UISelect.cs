/*
 * One cell of the language list. It holds its locale code and label, switches its sprite between
 * normal and selected, and passes taps to the selection popup, which decides what is highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupLanguageSelection_UISelect : MonoBehaviour
{
    [SerializeField] private PopupLanguageSelection root;
    [SerializeField] private Image img;
    [SerializeField] private Sprite spr_norm;
    [SerializeField] private Sprite spr_selected;
    [SerializeField] private Text text_content;
    private string id;

    public string Id { get { return id; } }

    public void SetSelected(bool isSelected)
    {
        img.sprite = isSelected ? spr_selected : spr_norm;
    }

    public void SetId(string id)
    {
        this.id = id;
    }

    public void SetContent(string content)
    {
        text_content.text = content;
    }

    public void OnClick()
    {
        // root comes from the inspector, and cells cloned from the template keep pointing to the
        // same popup.
        root.OnClick(this);
    }
}
