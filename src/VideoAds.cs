/*
 * Shows a rewarded video through Unity Ads or, when enabled, an AdMob video, and reports through
 * one stored callback whether the reward was earned. WatchVideo prefers Unity Ads when it is ready
 * and falls back to a loaded AdMob video. Unity Ads results arrive in HandleResultCallback, and
 * AdMob reports through the reward event that Setup subscribes to.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class VideoAds : BaseThirdParty
{
    [Header("Unity")]
    [SerializeField] string zoneId;
    [SerializeField] GoogleAdmob admob;

    /// <summary>
    /// Set by each WatchVideo call, so the latest caller receives the result.
    /// </summary>
    Action<bool> callback;

    public override void Setup()
    {
        if (admob.EnableVideo)
        {
            admob.Video.OnAdRewarded += Video_OnAdRewarded;
        }
    }

    void Video_OnAdRewarded(object sender, Reward e)
    {
        // The AdMob path calls back only on a reward, and always with true.
        if (callback != null) callback(true);
    }

    void HandleResultCallback(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (callback != null) callback(true);
                break;

            // Skipped and failed views both report false.
            case ShowResult.Skipped:
            case ShowResult.Failed:
                if (callback != null) callback(false);
                break;
        }
    }

    public bool IsAvailable()
    {
        if (admob.EnableVideo)
        {
            // Available when either source is able to show a video.
            return (Advertisement.isSupported && Advertisement.IsReady(zoneId)) || admob.Video.IsLoaded();
        }
        else
        {
            return Advertisement.isSupported && Advertisement.IsReady(zoneId);
        }

    }

    public void WatchVideo(Action<bool> callback)
    {
        this.callback = callback;

        if (admob.EnableVideo)
        {
            if (Advertisement.isSupported && Advertisement.IsReady(zoneId))
            {
                var options = new ShowOptions { resultCallback = HandleResultCallback };
                Advertisement.Show(zoneId, options);
            }
            else if (admob.Video.IsLoaded())
            {
                admob.Video.Show();
            }
        }
        else
        {
            if (Advertisement.isSupported && Advertisement.IsReady(zoneId))
            {
                var options = new ShowOptions { resultCallback = HandleResultCallback };
                Advertisement.Show(zoneId, options);
            }
        }
    }

    public override void Init()
    {

    }
}
