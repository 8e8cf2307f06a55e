// Stand-in for the AdMob plug-in's GoogleMobileAds.Api (not available here).
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center,
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public int Width;
        public int Height;

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public class AdRequest
    {
        public List<string> TestDevices = new List<string>();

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
        public string Message;
    }

    /// <summary>
    /// A banner shows as soon as an ad is loaded into it.
    /// </summary>
    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("[AdMob] show banner");
        }

        public void Hide()
        {
            Console.WriteLine("[AdMob] hide banner");
        }
    }

    /// <summary>
    /// Loads at once: LoadAd raises OnAdLoaded and IsLoaded is then true.
    /// </summary>
    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        private bool mLoaded;

        public InterstitialAd(string adUnitId)
        {
        }

        /// <summary>
        /// Loads at once and never fails, unlike the plug-in, which loads over the network and can
        /// raise OnAdFailedToLoad.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            mLoaded = true;
            if (OnAdLoaded != null)
            {
                OnAdLoaded(this, EventArgs.Empty);
            }
        }

        public bool IsLoaded()
        {
            return mLoaded;
        }

        /// <summary>
        /// Only prints a line; OnAdOpening and OnAdClosed are never raised, unlike the plug-in.
        /// </summary>
        public void Show()
        {
            Console.WriteLine("[AdMob] show interstitial");
        }
    }
}
