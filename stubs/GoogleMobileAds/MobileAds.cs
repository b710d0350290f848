// Stand-in for the mobile ads SDK: ads load at once and a shown ad stays up until the host closes it.
using System;
using System.Collections.Generic;

#pragma warning disable CS0067 // no ad is ever clicked here, so nobody leaves the app

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        static readonly List<Action> shown = new List<Action>();

        // Nothing to set up without an ad network.
        public static void Initialize(string appId) { }

        internal static void Opened(Action close) { shown.Add(close); }

        // Closes the ad shown last; false when no ad is up.
        public static bool CloseAd()
        {
            if (shown.Count == 0) return false;
            Action close = shown[shown.Count - 1];
            shown.RemoveAt(shown.Count - 1);
            close();
            return true;
        }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public bool IsLoaded { get; private set; }
        public bool IsVisible { get; private set; }
        public bool IsDestroyed { get; private set; }

        /// <summary>
        /// All three arguments are ignored, so every banner acts the same; the SDK uses them to
        /// pick and place the ad.
        /// </summary>
        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        /// <summary>
        /// The ad counts as loaded at once and OnAdLoaded fires before LoadAd returns, whereas the
        /// SDK fetches it over the network and reports later.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            if (IsDestroyed)
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Banner destroyed" });
                return;
            }
            IsLoaded = IsVisible = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show() { IsVisible = IsLoaded && !IsDestroyed; }
        public void Hide() { IsVisible = false; }
        public void Destroy() { IsDestroyed = true; IsVisible = IsLoaded = false; }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        bool loaded, destroyed;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            if (destroyed)
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Interstitial destroyed" });
                return;
            }
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        // An interstitial is shown once; it must be loaded again for the next show.
        public void Show()
        {
            if (!loaded || destroyed) return;
            loaded = false;
            MobileAds.Opened(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
            OnAdOpening?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { destroyed = true; loaded = false; }
    }

    public class RewardBasedVideoAd
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        bool loaded;

        RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            // A load fails here only for a null or empty ad unit id, and the request is ignored.
            if (string.IsNullOrEmpty(adUnitId))
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No ad unit id" });
                return;
            }
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        // Closing the video counts as watching it to the end, so the reward comes before the close.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            MobileAds.Opened(() =>
            {
                OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
        }
    }
}
