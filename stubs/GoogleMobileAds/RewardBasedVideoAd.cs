// Stand-in for the Google Mobile Ads plugin's RewardBasedVideoAd singleton: every LoadAd fails
// (no ad network here), so only the test hooks below can make a video load or reward.
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;

        bool loaded;
        bool reportingFailure;

        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
#pragma warning disable CS0067 // never raised: nothing leaves the application here
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

        RewardBasedVideoAd()
        {
        }

        // Fails at once; a LoadAd made from inside the failure handler is dropped (no endless retry).
        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (reportingFailure) return;
            loaded = false;
            reportingFailure = true;
            try
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = AdFailedToLoadEventArgs.NoNetwork });
            }
            finally
            {
                reportingFailure = false;
            }
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        // Opens a loaded video (reward and close come from SimulateRewarded); does nothing otherwise.
        public void Show()
        {
            if (!loaded) return;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
        }

        // For tests only: a video has loaded.
        public void SimulateLoaded()
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        // For tests only: the video was watched; it is used up afterwards.
        public void SimulateRewarded(string type, double amount)
        {
            loaded = false;
            OnAdRewarded?.Invoke(this, new Reward { Type = type, Amount = amount });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        // For tests only: drops the singleton (and its handlers) so the next Instance is fresh.
        public static void ResetForTests()
        {
            instance = null;
        }
    }
}
