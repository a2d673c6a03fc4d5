// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): no ad network; keeps what is loaded/shown and reports it to the host.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class InterstitialAd
    {
        public readonly string Id;
        bool loaded;
        public InterstitialAd(string id) { Id = id; }
        /// <summary>
        /// Marks the ad loaded at once, with no request sent; the real SDK loads asynchronously
        /// over the network and can fail.
        /// </summary>
        public void LoadAd(AdRequest request) { loaded = true; }
        public bool IsLoaded() { return loaded; }
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Engine.Report("ads: interstitial shown (" + Id + ")");
        }
    }

    public class BannerView
    {
        public readonly string Id;
        public readonly AdPosition Position;
        public bool Loaded, Shown;
        public BannerView(string id, AdSize size, AdPosition position) { Id = id; Position = position; }
        public void LoadAd(AdRequest request) { Loaded = true; }
        public void Show() { Set(true); }
        public void Hide() { Set(false); }
        void Set(bool shown)
        {
            if (Shown == shown) return;
            Shown = shown;
            Engine.Report("ads: banner " + (shown ? "shown" : "hidden") + " (" + Position.ToString().ToLower() + ")");
        }
    }
}
