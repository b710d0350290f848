/*
 * Contract for an ad loader: a caller starts a load with LoadAd and learns the outcome through the
 * failure or custom-native-loaded event.
 */
using System;

using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Interface for Loading Ads
    /// </summary>
    public interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }
}
