// Stands in for the Google Mobile Ads (AdMob) Unity plug-in, namespace GoogleMobileAds.Api: the
// rewarded video calls (MobileAds, RewardBasedVideoAd, AdRequest). There is no ad service here:
// every load fails with no fill, so no video is ever loaded, shown or rewarded.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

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
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
    }

    public class RewardBasedVideoAd
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (OnAdFailedToLoad != null)
            {
                OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
            }
        }

        public bool IsLoaded()
        {
            return false;
        }

        // Nothing is loaded: nothing is shown.
        public void Show()
        {
        }
    }
}
