using System;
using UnityEngine;

/// <summary>
/// Keeps exactly one of its toggles on. Turning a toggle on turns the others off and raises
/// onSelectToggle with the toggle's index; turning the active toggle off turns it back on.
/// </summary>
public class UIToggleGroup : MonoBehaviour
{
    [SerializeField] private UIToggleElement[] toggles;

    private int activeIndex = -1;

    public event Action<int> onSelectToggle;

    private void Awake()
    {
        for (int i = 0; i < toggles.Length; i++)
        {
            int index = i;
            toggles[i].Toggle.onValueChanged.AddListener(isOn => OnValueChanged(index, isOn));
            if (activeIndex < 0 && toggles[i].Toggle.isOn)
            {
                activeIndex = i;
            }
        }
    }

    /// <summary>
    /// Turns the toggle at index on and the others off; onSelectToggle is raised only with notify.
    /// </summary>
    public void ActiveToggle(int index, bool notify)
    {
        activeIndex = index;
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i].Toggle.isOn = i == index;
        }

        if (notify && onSelectToggle != null)
        {
            onSelectToggle(index);
        }
    }

    private void OnValueChanged(int index, bool isOn)
    {
        if (isOn && index != activeIndex)
        {
            ActiveToggle(index, true);
        }
        else if (!isOn && index == activeIndex)
        {
            toggles[index].Toggle.isOn = true;
        }
    }
}
