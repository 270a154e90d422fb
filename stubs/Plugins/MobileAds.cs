// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): a banner and an interstitial, shown as lines on standard error.
// How an AdmobManager uses it:
//   BannerView banner = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
//   banner.LoadAd(new AdRequest.Builder().Build());  banner.Show();  banner.Hide();   // a loaded banner shows at once
//   InterstitialAd ad = new InterstitialAd(adUnitId);  ad.LoadAd(new AdRequest.Builder().Build());  // loaded at once
//   if (ad.IsLoaded()) ad.Show();   // Show uses the ad up: LoadAd again for the next one
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize(0, 50);
        public int Width { get; private set; }
        public int Height { get; private set; }
        public AdSize(int width, int height) { Width = width; Height = height; }
    }

    public class AdRequest
    {
        private AdRequest() { }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        private readonly string mAdUnitId;
        private readonly AdPosition mPosition;
        private bool mLoaded;

        private bool mVisible;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { mAdUnitId = adUnitId; mPosition = position; }

        /// <summary>A loaded banner appears at once, as the plug-in shows it on load.</summary>
        public void LoadAd(AdRequest request) { mLoaded = true; Show(); }

        public void Show()
        {
            if (!mLoaded || mVisible) return;
            mVisible = true;
            Console.Error.WriteLine("[Ads] banner " + mAdUnitId + " shown at " + mPosition);
        }

        public void Hide()
        {
            if (!mVisible) return;
            mVisible = false;
            Console.Error.WriteLine("[Ads] banner " + mAdUnitId + " hidden");
        }
    }

    public class InterstitialAd
    {
        private readonly string mAdUnitId;
        private bool mLoaded;

        public InterstitialAd(string adUnitId) { mAdUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { mLoaded = true; }

        public bool IsLoaded() { return mLoaded; }

        public void Show()
        {
            if (!mLoaded) return;
            mLoaded = false;
            Console.Error.WriteLine("[Ads] interstitial " + mAdUnitId + " shown and closed");
        }
    }
}
