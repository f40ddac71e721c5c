using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a captured picture to share.
/// </summary>
public class PopupShareFacebook : UIPopup
{
    [SerializeField] private Image img_picture;

    public void SharePicture(Texture2D picture)
    {
        img_picture.sprite = Sprite.Create(picture, new Rect(0, 0, picture.width, picture.height), new Vector2(0.5f, 0.5f));
    }
}
