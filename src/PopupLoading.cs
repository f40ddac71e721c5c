/*
 * Plays a full-screen loading transition as a single coroutine. It plays the in animation and
 * calls OnLoadFadeIn once the screen is covered. It then fills a bar over fakeLoadTime seconds,
 * calls OnLoadFadeOut, plays the out animation and closes. Every wait uses unscaled time, so the
 * sequence still runs when Time.timeScale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PopupLoading : UIPopup
{
    public System.Action OnLoadFadeIn;
    public System.Action OnLoadFadeOut;
    [SerializeField] Image img_loading;
    [SerializeField] Animator animator;
    [SerializeField] private TextMeshProUGUI text_version;

    [SerializeField] private float fakeLoadTime = 0.5f;

    public void Show(System.Action OnLoadFadeIn, System.Action OnLoadFadeOut)
    {
        this.OnLoadFadeIn = OnLoadFadeIn;
        this.OnLoadFadeOut = OnLoadFadeOut;
        StartCoroutine(Loading());
    }

    private IEnumerator Loading()
    {
        SetProgress(0);
        float time = 0;
        animator.SetTrigger("loadingIn");
        
        // Waiting one frame lets the animator enter the triggered state before its length is read;
        // the frame that has already passed is subtracted from the wait.
        yield return null;
        time = animator.GetCurrentAnimatorStateInfo(0).length - Time.unscaledDeltaTime;
        
        yield return new WaitForSecondsRealtime(time);
        if (OnLoadFadeIn != null) OnLoadFadeIn();
        float fill = 0;
        // A fakeLoadTime of 0.5 gives a fill speed of 2 per second, so the bar fills in about half
        // a second and may pass 1 slightly on its last frame.
        float fillSpd = 1.0f / fakeLoadTime;
        while (fill < 1)
        {
            fill += fillSpd * Time.unscaledDeltaTime;
            SetProgress(fill);
            yield return null;
        }


        if (OnLoadFadeOut != null) OnLoadFadeOut();
        animator.SetTrigger("loadingOut");

        yield return null;
        time = animator.GetCurrentAnimatorStateInfo(0).length - Time.unscaledDeltaTime;
        yield return new WaitForSecondsRealtime(time);
        Close();
    }

    public void SetProgress(float progress)
    {
        img_loading.fillAmount = progress;
    }
}
