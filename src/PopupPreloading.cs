/*
 * Drives a loading screen. Show activates the bar and sets the "loadingIn" animator trigger,
 * EndLoading sets "loadingOut", and SetProgress fills the image and the percentage text. Each of
 * the four stages raises one optional callback, and the Set...Callback methods replace that
 * callback rather than add to it. OnBeginLoading and OnLoadingFadeOut only raise their callbacks,
 * so whoever invokes them decides when those stages happen.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupPreloading : MonoBehaviour
{
    public delegate IEnumerator LoadingDelegate();

    private Action onPreloading;
    private Action onBeginLoading;
    private Action onLoadingDone;
    private Action onLoadingFadedOut;

    [SerializeField]
    private Image img_loading;
    [SerializeField]
    private TextMeshProUGUI text_loading;
    [SerializeField]
    private TextMeshProUGUI text_version;

    [SerializeField]
    private GameObject obj_loadingBar;

    [SerializeField]
    private Animator animator;

    public void SetVersion(string version)
    {
        text_version.text = version;
    }

    /// <summary>
    /// Expects progress as a 0–1 fraction: 0.5 fills half the image and shows "50.00%". Each target
    /// is null-checked, so either one may be left unassigned.
    /// </summary>
    public void SetProgress(float progress)
    {
        if (img_loading != null)
            img_loading.fillAmount = progress;
        if (text_loading != null)
            text_loading.text = string.Format("{0:F2}%", progress * 100);
    }

    /// <summary>
    /// The bar object is activated before the popup itself, and the preloading callback runs as
    /// soon as the trigger is set, before any animation has played.
    /// </summary>
    public void Show()
    {
        obj_loadingBar.SetActiveSelf(true);
        gameObject.SetActiveSelf(true);
        animator.SetTrigger("loadingIn");
        if (onPreloading != null)
            onPreloading.Invoke();
    }

    public void OnBeginLoading()
    {
        if (onBeginLoading != null)
            onBeginLoading.Invoke();
    }

    /// <summary>
    /// The done callback fires as soon as the fade-out trigger is set; the end of the fade-out is
    /// reported separately through OnLoadingFadeOut.
    /// </summary>
    public void EndLoading()
    {
        animator.SetTrigger("loadingOut");
        if (onLoadingDone != null)
            onLoadingDone.Invoke();
    }

    public void OnLoadingFadeOut()
    {
        if (onLoadingFadedOut != null)
            onLoadingFadedOut.Invoke();
    }

    /// <summary>
    /// Each setter overwrites the previous callback; passing null turns off that stage's
    /// notification.
    /// </summary>
    public void SetPreloadingCallback(Action callback)
    {
        onPreloading = callback;
    }

    public void SetBeginLoadingCallback(Action callback)
    {
        onBeginLoading = callback;
    }

    public void SetLoadingDoneCallback(Action callback)
    {
        onLoadingDone = callback;
    }

    public void SetLoadingFadeoutCallback(Action callback) {
        onLoadingFadedOut = callback;
    }
}
