// Stand-in for the Google Mobile Ads (AdMob) Unity plugin: every request loads, its loaded event
// coming on the next frame as the plugin's callbacks do; a shown ad opens and closes at once, and a
// rewarded video counts as watched.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
    }

    /// <summary>Runs the ads' callbacks in the next Update on the main thread.</summary>
    internal class MobileAdsEventExecutor : MonoBehaviour
    {
        private static MobileAdsEventExecutor instance;
        private static readonly List<Action> pending = new List<Action>();

        public static void ExecuteInUpdate(Action action)
        {
            if (instance == null)
            {
                pending.Clear();
                instance = new GameObject("MobileAdsEventExecutor").AddComponent<MobileAdsEventExecutor>();
            }
            pending.Add(action);
        }

        private void Update()
        {
            Action[] actions = pending.ToArray();
            pending.Clear();
            foreach (Action action in actions) action();
        }
    }

    public class BannerView
    {
        private readonly string adUnitId;

        public event EventHandler<EventArgs> OnAdLoaded;
        /// <summary>
        /// No request ever fails in this stub, so OnAdFailedToLoad is never raised here or on the
        /// other ads, unlike the plugin, which raises it when a load fails.
        /// </summary>
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            MobileAdsEventExecutor.ExecuteInUpdate(() =>
            {
                Debug.Log("[ads] banner loaded (" + adUnitId + ")");
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public void Show()
        {
            // This only logs, while the plugin's Show puts the banner on screen.
            Debug.Log("[ads] banner shown");
        }

        public void Hide()
        {
            Debug.Log("[ads] banner hidden");
        }
    }

    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;
        private bool destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            MobileAdsEventExecutor.ExecuteInUpdate(() =>
            {
                if (destroyed) return;
                loaded = true;
                Debug.Log("[ads] interstitial loaded (" + adUnitId + ")");
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("[ads] interstitial shown");
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
            Debug.Log("[ads] interstitial closed (game time scale while open: " + Time.timeScale + ")");
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }

    public class RewardBasedVideoAd
    {
        private static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();
        private bool loaded;

        public static RewardBasedVideoAd Instance { get { return instance; } }

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            // No load event is raised for the rewarded video here, unlike the plugin, which has an
            // OnAdLoaded event on it; the game sees the load only through IsLoaded.
            MobileAdsEventExecutor.ExecuteInUpdate(() =>
            {
                loaded = true;
                Debug.Log("[ads] rewarded video loaded (" + adUnitId + ")");
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("[ads] rewarded video shown, watched to the end");
            // This Reward is empty, while the plugin's carries a Type and an Amount.
            if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
            Debug.Log("[ads] rewarded video closed");
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }
    }
}
