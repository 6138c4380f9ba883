// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api): the members the game and its
// AdsController call. There is no ad network here: no ad ever loads, a rewarded video's load
// reports failure, and only a test's own call can make a video load or reward.
using System;

namespace GoogleMobileAds.Api
{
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

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    /// <summary>
    /// Nothing loads into it; IsShowing follows the last Show or Hide, for the host's display.
    /// </summary>
    public class BannerView
    {
        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
        }

        public bool IsShowing { get; private set; }

        public void LoadAd(AdRequest request)
        {
        }

        public void Show()
        {
            IsShowing = true;
        }

        public void Hide()
        {
            IsShowing = false;
        }
    }

    /// <summary>
    /// Never loads, so it is never shown.
    /// </summary>
    public class InterstitialAd
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
        }

        public bool IsLoaded()
        {
            return false;
        }

        public void Show()
        {
        }
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;
        private bool loaded;

        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = false;
            OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No ad network here" });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// For tests only: a video has loaded.
        /// </summary>
        public void SimulateLoaded()
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// For tests only: the video was watched to the end, rewarded and closed; it is used up.
        /// </summary>
        public void SimulateRewarded(string type, double amount)
        {
            loaded = false;
            OnAdRewarded?.Invoke(this, new Reward { Type = type, Amount = amount });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// For tests only: a new session starts with a new plugin and no handlers.
        /// </summary>
        public static void ResetForTests()
        {
            instance = null;
        }
    }
}
