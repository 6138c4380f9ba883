// Stand-in for the Google Mobile Ads Unity plugin's shared types: MobileAds, AdRequest, AdSize,
// AdPosition and the event argument classes. There is no ad network here.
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
        internal const string NoNetwork = "No ad network here";

        public string Message { get; set; }
    }
}
