// Stand-in for the Google Mobile Ads plugin's BannerView: LoadAd always fails (no ad network
// here); IsShowing follows the last Show/Hide so the host can display it.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        bool destroyed;
        bool reportingFailure;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
        }

        public bool IsShowing { get; private set; }

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request)
        {
            if (reportingFailure || destroyed) return;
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

        public void Show()
        {
            if (!destroyed) IsShowing = true;
        }

        public void Hide()
        {
            IsShowing = false;
        }

        public void Destroy()
        {
            destroyed = true;
            IsShowing = false;
        }
    }
}
