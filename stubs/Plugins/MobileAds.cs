// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): a banner and an interstitial, shown as lines on standard error.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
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

        /// <summary>Loaded at once; Show uses the ad up, so the next one needs LoadAd again.</summary>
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
