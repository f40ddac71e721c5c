/*
 * Effect announcement popup. Callers set its icon sprite and caption text, then show it through
 * the base class.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Gameplay_EventAnim_ShowEffect : Gameplay_EventAnimBase
{
    [SerializeField] private Image img_icon;
    [SerializeField] private TextMeshProUGUI text_caption;

    public void SetIcon(Sprite spr)
    {
        img_icon.sprite = spr;
    }

    public void SetCaptionText(string name)
    {
        text_caption.text = name;
    }
}
