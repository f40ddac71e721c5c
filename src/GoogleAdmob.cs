/*
 * Creates, loads and shows AdMob banner, interstitial and rewarded-video ads, each switched on by
 * its own inspector flag, starting when Init is called. Update keeps the interstitial loaded by
 * counting timer down whenever iad_loaded is false and calling ReloadIads when it expires. A load
 * success sets iad_loaded, and a close or load failure clears it, so the countdown resumes.
 * Rewarded video is requested at Init, again when closed, and GA_reload seconds after a failed
 * load. Opening an interstitial freezes game time and closing it sets the time scale back to 1.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class GoogleAdmob : BaseThirdParty
{
    [SerializeField]
    private bool enableBanner;

    [SerializeField]
    private bool enableIads;

    [SerializeField]
    private bool enableVideos;

    [SerializeField]
    private string AndroidBannerId;

    [SerializeField]
    private string AndroidIadsId;

    [SerializeField]
    private string AndroidVideoId;

    [SerializeField]
    private string IOSBannerId;

    [SerializeField]
    private string IOSIadsId;

    [SerializeField]
    private string IOSVideoId;

    private BannerView GA_Banner;
    private InterstitialAd GA_Iad;
    private RewardBasedVideoAd GA_Video;
    /// <summary>
    /// Seconds between interstitial requests, and the delay before retrying a failed video load.
    /// </summary>
    [SerializeField]
    private float GA_reload = 60;
    /// <summary>
    /// Starts at 0, so if Update runs before Init with interstitials enabled, its first frame
    /// already requests one.
    /// </summary>
    private float timer = 0;
    private bool iad_loaded = false;
    /// <summary>
    /// Timer only runs while no interstitial is loaded. With GA_reload 60, a request that neither
    /// loads nor fails within 60 seconds is replaced by a new one.
    /// </summary>
    private void Update()
    {
        if (enableIads)
        {
            if (!iad_loaded)
            {
                timer -= Time.deltaTime;
                if (timer < 0)
                {
                    ReloadIads();
                }
            }
        }



    }

    public RewardBasedVideoAd Video
    {
        get { return GA_Video; }
        set { GA_Video = value; }
    }

    public bool EnableVideo
    {
        get {
            return enableVideos;
        }
        set { enableVideos = value; }
    }

    public override void Init()
    {
        if(enableBanner)
        {
            // The banner is loaded and then hidden straight away, so it appears only after
            // ShowBanner is called.
            GA_Banner = new BannerView(AndroidBannerId, AdSize.Banner, AdPosition.Bottom);
            AdRequest request = new AdRequest.Builder().Build();
            GA_Banner.OnAdLoaded += GA_Banner_OnAdLoaded;
            GA_Banner.OnAdFailedToLoad += GA_Banner_OnAdFailedToLoad;
            GA_Banner.OnAdClosed += GA_Banner_OnAdClosed;
            GA_Banner.OnAdOpening += GA_Banner_OnAdOpening;
            GA_Banner.LoadAd(request);
            GA_Banner.Hide();
        }
        if (enableIads)
        {
            ReloadIads();
        }
        if(EnableVideo)
        {
            // Instance is the SDK's shared rewarded-video object, so each Init call adds one more
            // pair of handlers to it.
            GA_Video = RewardBasedVideoAd.Instance;
            GA_Video.OnAdFailedToLoad += GA_Video_OnAdFailedToLoad;
            GA_Video.OnAdClosed += GA_Video_OnAdClosed;
            LoadVideoAds();

        }

    }

    private void ReloadIads()
    {
        Debug.Log("iad loaded");
        // Detaching and destroying the previous interstitial stops its events from changing
        // iad_loaded or the time scale.
        if (GA_Iad != null)
        {
            GA_Iad.OnAdLoaded -= GA_Iad_OnAdLoaded;
            GA_Iad.OnAdFailedToLoad -= GA_Iad_OnAdFailedToLoad;
            GA_Iad.OnAdClosed -= GA_Iad_OnAdClosed;
            GA_Iad.OnAdOpening -= GA_Iad_OnAdOpening;
            GA_Iad.Destroy();
        }
        GA_Iad = new InterstitialAd(AndroidIadsId);

        GA_Iad.LoadAd(new AdRequest.Builder().Build());

        GA_Iad.OnAdLoaded += GA_Iad_OnAdLoaded;
        GA_Iad.OnAdFailedToLoad += GA_Iad_OnAdFailedToLoad;
        GA_Iad.OnAdClosed += GA_Iad_OnAdClosed;
        GA_Iad.OnAdOpening += GA_Iad_OnAdOpening;
        // Restarts the countdown, so Update waits GA_reload seconds before trying again.
        timer = GA_reload;
    }

    private void GA_Video_OnAdClosed(object sender, EventArgs e)
    {
        LoadVideoAds();
    }

    private void GA_Video_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        // Asks again GA_reload seconds later, as the interstitial does.
        Invoke("LoadVideoAds", GA_reload);
    }

    private void LoadVideoAds()
    {
        AdRequest request = new AdRequest.Builder().Build();
        GA_Video.LoadAd(request, AndroidVideoId);
    }

    private void GA_Iad_OnAdOpening(object sender, EventArgs e)
    {
        // A time scale of 0 pauses time-based game updates while the ad is on screen.
        Time.timeScale = 0;
    }

    private void GA_Iad_OnAdClosed(object sender, EventArgs e)
    {
        Time.timeScale = 1;
        // Timer was reset on load and stayed still while loaded, so the next request comes
        // GA_reload seconds after closing.
        iad_loaded = false;
    }

    private void GA_Iad_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        iad_loaded = false;
    }

    private void GA_Iad_OnAdLoaded(object sender, EventArgs e)
    {
        timer = GA_reload;
        iad_loaded = true;
    }

    private void GA_Banner_OnAdOpening(object sender, EventArgs e)
    {
    }

    private void GA_Banner_OnAdClosed(object sender, EventArgs e)
    {
    }

    private void GA_Banner_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
    }

    private void GA_Banner_OnAdLoaded(object sender, EventArgs e)
    {
    }

    public void ShowIads()
    {
        if (enableIads)
        {
            // Does nothing if the interstitial has not finished loading.
            if (GA_Iad.IsLoaded())
                GA_Iad.Show();
        }
    }

    /// <summary>
    /// Unlike ShowIads, this does not check enableIads, but it returns false when no interstitial
    /// was ever created.
    /// </summary>
    public bool IadsReady { get { return (GA_Iad != null && GA_Iad.IsLoaded()); } }

    public void ShowBanner()
    {
        // GA_Banner exists only if Init ran with enableBanner set, and this guard covers the case
        // where the flag is off.
        if (!enableBanner) return;


        GA_Banner.Show();
    }

    public void HideBanner()
    {
        if (!enableBanner) return;

        GA_Banner.Hide();
    }
}
