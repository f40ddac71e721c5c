/*
 * Resume countdown popup whose label shows the number passed to Count.
 */
using TMPro;
using UnityEngine;

public class Gameplay_EventAnim_Resume : Gameplay_EventAnimBase
{
    [SerializeField] private TextMeshProUGUI text_count;

    public void Count(int count)
    {
        text_count.text = count.ToString();
    }
}
