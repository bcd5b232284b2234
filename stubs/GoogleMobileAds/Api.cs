// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api). There is no network: ads load at
// once, and each Show, Hide and close prints one line, so a run shows which ad is on screen.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        internal static string appId;

        public static void Initialize(string appId)
        {
            MobileAds.appId = appId;
            Debug.Log("Ad: SDK initialised for app " + appId);
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) { }
        public void Show() => Debug.Log("Ad: banner shown");
        public void Hide() => Debug.Log("Ad: banner hidden");
        public void Destroy() { }
    }

    public class InterstitialAd
    {
        bool loaded;
        bool shown;

        public InterstitialAd(string adUnitId) { }

        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;

        public void Destroy()
        {
            loaded = false;
            if (shown)
            {
                shown = false;
                Debug.Log("Ad: interstitial torn down while shown");
            }
        }

        /// <summary>The ad covers the game until the player closes it, at the start of the next frame.</summary>
        public void Show()
        {
            loaded = false;
            shown = true;
            Debug.Log("Ad: interstitial shown");
            Engine.nextFrame.Add(Close);
        }

        void Close()
        {
            if (shown)
            {
                shown = false;
                Debug.Log("Ad: interstitial closed");
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class RewardBasedVideoAd
    {
        bool loaded;

        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) => loaded = true;
        public bool IsLoaded() => loaded;

        /// <summary>The video is watched to its end: it rewards, and is used up.</summary>
        public void Show()
        {
            loaded = false;
            Debug.Log("Ad: rewarded video shown");
            OnAdRewarded?.Invoke(this, new Reward());
        }
    }
}
