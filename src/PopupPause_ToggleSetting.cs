/*
 * On/off switch used by the pause menu. SetToggle sets the state and the visuals (background
 * sprite, on-objects shown, off-objects hidden) without raising the event. OnToggle flips the
 * state, redraws and raises onToggled with the new value.
 */
using UnityEngine;
using UnityEngine.UI;


public class PopupPause_ToggleSetting : MonoBehaviour
{
    [SerializeField] private Sprite spr_toggleOn;
    [SerializeField] private Sprite spr_toggleOff;
    [SerializeField] private Image img_bgToggle;

    [SerializeField] private GameObject[] objects_on;
    [SerializeField] private GameObject[] objects_off;

    private bool isToggled;

    public event System.Action<bool> onToggled;

    public void SetToggle(bool toggle)
    {
        this.isToggled = toggle;
        img_bgToggle.sprite = toggle ? spr_toggleOn : spr_toggleOff;
        for(int i=0;i<objects_on.Length;i++)
        {
            objects_on[i].SetActiveSelf(toggle);
        }

        for(int i=0;i<objects_off.Length;i++)
        {
            objects_off[i].SetActiveSelf(!toggle);
        }
    }

    public void OnToggle()
    {
        // Flipping from true gives false: the off sprite is shown, objects_off become active and
        // listeners receive false.
        isToggled = !isToggled;
        SetToggle(isToggled);
        if(onToggled != null)
        {
            onToggled(isToggled);
        }
    }
}
