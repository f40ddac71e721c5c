/*
 * Frame-rate label that survives scene loads. While Time.timeScale is exactly 1 it shows the
 * rounded inverse of the last unscaled frame time, about every 0.6 s: a 0.02 s frame shows "FPS
 * :50". Otherwise it shows "Pause" every 0.5 s.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
    float fps;
    public Text text;
    private string label = string.Empty;
    IEnumerator Start()
    {
        DontDestroyOnLoad(this.gameObject);
        GUI.depth = 2;
        while (true)
        {
            if (Time.timeScale == 1)
            {
                yield return new WaitForSecondsRealtime(0.1f);
                fps = (1 / Time.unscaledDeltaTime);
                text.text = "FPS :" + Mathf.Round(fps);
            }
            else
            {
                text.text = "Pause";
            }
            yield return new WaitForSecondsRealtime(0.5f);
        }
    }
}
