using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on a Toggle; subclasses show the toggle's state in OnToggle.
/// </summary>
[RequireComponent(typeof(Toggle))]
public class UIToggleElement : MonoBehaviour
{
    private Toggle toggle;

    public Toggle Toggle
    {
        get
        {
            if (toggle == null)
            {
                toggle = GetComponent<Toggle>();
            }
            return toggle;
        }
    }

    private void Awake()
    {
        Toggle.onValueChanged.AddListener(OnToggle);
        // Shows the state the toggle starts with.
        OnToggle(Toggle.isOn);
    }

    /// <summary>
    /// Called each time the toggle's value changes.
    /// </summary>
    protected virtual void OnToggle(bool toggle)
    {

    }
}
