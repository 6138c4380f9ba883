// Stand-in for the Google Mobile Ads plugin's InterstitialAd: LoadAd always fails (no ad network
// here); only the test hook SimulateLoaded makes it loaded. Showing a loaded ad uses it up and
// closes it at once (there is no one to close it).
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        bool loaded;
        bool reportingFailure;

        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        // Fails at once; a LoadAd made from inside the failure handler is dropped (no endless retry).
        public void LoadAd(AdRequest request)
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

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
        }

        // For tests only: an interstitial has loaded.
        public void SimulateLoaded()
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }
    }
}
