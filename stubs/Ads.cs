// Stand-ins for the ad services: AdMob (GoogleMobileAds.Api), Chartboost (ChartboostSDK) and
// RevMob. Nothing is shown; loading succeeds at once and every ad shown is logged.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddKeyword(string keyword) { return this; }
            public Builder AddExtra(string key, string value) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        public void LoadAd(AdRequest request) { AdLoaded?.Invoke(this, EventArgs.Empty); }
        public void Show() { Debug.Log("AdMob banner: shown"); }
        public void Hide() { Debug.Log("AdMob banner: hidden"); }
        public void Destroy() { Debug.Log("AdMob banner: destroyed"); }
    }
}

namespace ChartboostSDK
{
    public enum CBImpressionError { NoAdFound }

    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
        public override string ToString() { return "Default"; }
    }

    public static class Chartboost
    {
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didCacheInterstitial, didDisplayInterstitial, didDismissInterstitial, didCloseInterstitial;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        /// <summary>The gems a rewarded video pays.</summary>
        public static int reward = 1;
        static bool visible;

        public static bool isImpressionVisible() { return visible; }
        public static void cacheInterstitial(CBLocation location) { didCacheInterstitial?.Invoke(location); }

        /// <summary>The ad is shown and closed at once.</summary>
        public static void showInterstitial(CBLocation location)
        {
            Debug.Log("Chartboost interstitial: shown");
            visible = true;
            didDisplayInterstitial?.Invoke(location);
            didDismissInterstitial?.Invoke(location);
            visible = false;
            didCloseInterstitial?.Invoke(location);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            Debug.Log("Chartboost rewarded video: shown");
            didCompleteRewardedVideo?.Invoke(location, reward);
        }

        internal static void Reset()
        {
            didFailToLoadInterstitial = null;
            didCacheInterstitial = didDisplayInterstitial = didDismissInterstitial = didCloseInterstitial = null;
            didCompleteRewardedVideo = null;
        }
    }
}

public class RevMob { }

public class RevMobBanner
{
    public void Release() { Debug.Log("RevMob banner: released"); }
}
