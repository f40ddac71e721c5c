/*
 * Sends the inspector-set screen and action strings to the analytics service each time Click is
 * invoked.
 */
using UnityEngine;
using Flagball.Analytics;

public class Analytics_ButtonClick : MonoBehaviour {
    public string screen;
    public string action;

    public void Click()
    {
        ThirdPartySystem.Get<Analytics>().LogUserAction(screen, action);
    }
}
