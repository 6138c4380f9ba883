using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// The game's ads: a bottom banner and a full-screen ad between levels. Made once in the menu and
/// kept across scenes; a copy from a later menu load leaves the first one in charge.
/// </summary>
public class AdsController : MonoBehaviour
{
    public static AdsController Instance;
    public string idBanner;
    public string idInterstitial;

    private BannerView bannerView;
    private InterstitialAd interstitial;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        bannerView = new BannerView(idBanner, AdSize.Banner, AdPosition.Bottom);
        bannerView.LoadAd(new AdRequest.Builder().Build());
        RequestInterstitial();
    }

    private void RequestInterstitial()
    {
        interstitial = new InterstitialAd(idInterstitial);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowBanner()
    {
        bannerView.Show();
    }

    public void HideBanner()
    {
        bannerView.Hide();
    }

    /// <summary>
    /// Shows the full-screen ad only when one has loaded, then asks for the next, since each
    /// loaded ad plays once.
    /// </summary>
    public void ShowFull()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            RequestInterstitial();
        }
    }
}
