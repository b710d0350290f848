/*
 * Wraps banner, interstitial and rewarded-video ads from Google Mobile Ads behind one object: a
 * caller sets the optional Action hooks, calls a Load method, then a Show method. Banner and
 * interstitial requests tear down the previous instance and its handlers before building a new
 * one. Rewarded video uses the SDK singleton, whose handlers are attached once. SDK events arrive
 * at the Handle methods, which forward them to the hooks. On iOS, showing an interstitial or a
 * video sets Time.timeScale to 0, and the close handlers set it back to 1; a closed interstitial
 * at once requests the next one.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace Nortavex
{
public class Ads
{
    BannerView m_BannerView;
    InterstitialAd m_Interstitial;
    /// <summary>
    /// Set by initVideoReward to the SDK singleton; it stays null until then, which the Load, Show
    /// and IsLoaded paths check.
    /// </summary>
    RewardBasedVideoAd m_VideoReward;


    /// <summary>
    /// Called with { reward type string, amount double } when the user earns a reward; the other
    /// hooks take no arguments and are skipped while null.
    /// </summary>
    public Action<object[]> m_VideoRewardOK = null;
    public Action m_VideoRewardClose = null;
    public Action m_VideoRewardFailed = null;
    
    public Action m_BannerReady = null;
    public Action m_BannerFailed = null;
    
    public Action m_InterstitialClose = null;
    public Action m_InterstitialOpen = null;
    public Action m_InterstitialLoaded = null;

    string adUnitIdBanner;
    string adUnitIdInterstitial;
    string adUnitIdVideoReward;

    /// <summary>
    /// appId is optional; when it is empty, MobileAds.Initialize is skipped. A non-empty
    /// idVideoReward hooks the video singleton right away; otherwise LoadVideoReward does it on
    /// first use.
    /// </summary>
    public Ads( string idBanner, string idInterstitial, string idVideoReward="", string appId="")
    {        
        if( !string.IsNullOrEmpty(appId) )
            MobileAds.Initialize(appId);

        adUnitIdBanner = idBanner;
        adUnitIdInterstitial = idInterstitial;
        if( !string.IsNullOrEmpty(idVideoReward) )
        {
            adUnitIdVideoReward = idVideoReward;
            initVideoReward();
        }
    }

    /// <summary>
    /// Only replaces the stored ids: a banner or interstitial already built keeps its id, and the
    /// new ids take effect on the next request.
    /// </summary>
    public void setIds( string idBanner, string idInterstitial,  string idVideoReward )
    {
        adUnitIdBanner = idBanner;
        adUnitIdInterstitial = idInterstitial;
        adUnitIdVideoReward = idVideoReward;
    }

    /// <summary>
    /// Runs only while m_VideoReward is null (from the constructor or LoadVideoReward), so each
    /// handler is added to the shared singleton once; a second call would add them again and fire
    /// each hook twice.
    /// </summary>
    void initVideoReward()
    {
        // Get singleton reward based video ad reference.
        this.m_VideoReward = RewardBasedVideoAd.Instance;
        // Called when an ad request has successfully loaded.
        this.m_VideoReward.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        this.m_VideoReward.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        this.m_VideoReward.OnAdOpening += this.HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        this.m_VideoReward.OnAdStarted += this.HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        this.m_VideoReward.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        this.m_VideoReward.OnAdClosed += this.HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        this.m_VideoReward.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
    }

    /// <summary>
    /// Each call replaces any current banner with a new one at the given position; ShowBanner and
    /// HideBanner toggle the current one without reloading.
    /// </summary>
    public void LoadBanner(AdPosition position)
    {
        Debug.Log( "LOAD BANNER" );
        RequestBanner(position);
    }
    
    public void LoadInterstitial()
    {
        Debug.Log( "LOAD INTERSTITIAL");
        RequestInterstitial();
    }

    public void LoadVideoReward()
    {
        Debug.Log( "LoadVideoReward" );   
        // When the constructor got no video id, the first call lands in the else branch and wires
        // up the singleton before requesting.
        if( m_VideoReward != null  )
        {
            Debug.Log( "LoadVideoReward != null" );       
            RequestVideoReward();
        }
        else
        {
            Debug.Log( "LoadVideoReward initVideoReward" );  
            initVideoReward();
            RequestVideoReward();
        }
    }

    void RequestBanner(AdPosition position)
    {
        AdSize adSize;

        // Every branch picks AdSize.Banner, so the device type does not change the banner size.
        switch( Utils.getTypeDevice() )
        {
            case Utils.TypeDevice.TD_Tablet:
                adSize = AdSize.Banner;
                break;

            case Utils.TypeDevice.TD_Smartphone:
                adSize = AdSize.Banner;
                break;

            default:
                adSize = AdSize.Banner;
                break;
        }

        // The old banner is unhooked before Destroy so that its events can no longer reach this
        // object's handlers.
        if(m_BannerView != null )
        {
            Debug.Log( "Remove Banner Callback" );   
            // Unregister from ad events.
            m_BannerView.OnAdLoaded -= this.HandleAdLoaded;
            m_BannerView.OnAdFailedToLoad -= this.HandleAdFailedToLoad;
            m_BannerView.OnAdOpening -= this.HandleAdOpening;
            m_BannerView.OnAdClosed -= this.HandleAdClosed;
            m_BannerView.OnAdLeavingApplication -= this.HandleAdLeftApplication;
        
            m_BannerView.Destroy();
        }

        Debug.Log( "Create Banner" );   
        // Create a banner at the requested position.
        m_BannerView = new BannerView(adUnitIdBanner, adSize, position);
        // Register for ad events.
        m_BannerView.OnAdLoaded += this.HandleAdLoaded;
        m_BannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
        m_BannerView.OnAdOpening += this.HandleAdOpening;
        m_BannerView.OnAdClosed += this.HandleAdClosed;
        m_BannerView.OnAdLeavingApplication += this.HandleAdLeftApplication;

        // The "npa" extra set to "1" asks the SDK for non-personalized ads; interstitial and video
        // requests carry the same extra.
        AdRequest request = new AdRequest.Builder()
        .AddExtra("npa", "1")
		.Build();
        // Load a banner ad.
        m_BannerView.LoadAd(request);
    }

    void RequestInterstitial()
    {        
        Debug.Log( "Request interstitial");   
        // Clean up interstitial before using it

        if( m_Interstitial != null )
        {
          
            // Handlers come off the previous interstitial so its late events cannot fire the hooks
            // meant for the new one; then it is destroyed.
            m_Interstitial.OnAdLoaded -= this.HandleInterstitialLoaded;
            m_Interstitial.OnAdFailedToLoad -= this.HandleInterstitialFailedToLoad;
            m_Interstitial.OnAdOpening -= this.HandleInterstitialOpening;
            m_Interstitial.OnAdClosed -= this.HandleInterstitialClosed;
            m_Interstitial.OnAdLeavingApplication -= this.HandleInterstitialLeftApplication;

            m_Interstitial.Destroy();
        }

        // Create an interstitial.
        m_Interstitial = new InterstitialAd(adUnitIdInterstitial);
        
        // Register for ad events.
        m_Interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
        m_Interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
        m_Interstitial.OnAdOpening += this.HandleInterstitialOpening;
        m_Interstitial.OnAdClosed += this.HandleInterstitialClosed;
        m_Interstitial.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;
        // Load an interstitial ad.
        AdRequest request = new AdRequest.Builder()
        .AddExtra("npa", "1")
		.Build();
        m_Interstitial.LoadAd(request);


    }

    void RequestVideoReward()
    {        
        // Skips the request while a video is already loaded, so repeated LoadVideoReward calls do
        // not replace a ready ad.
        if(m_VideoReward.IsLoaded())
        {
            Debug.Log( "VIDEO CARGADO REQUEST");  
            return;
        }
    
        AdRequest request = new AdRequest.Builder()
        .AddExtra("npa", "1")
		.Build();
        // The singleton takes the unit id with each request rather than at construction.
        m_VideoReward.LoadAd(request, adUnitIdVideoReward);
    }
    
    /// <summary>
    /// Builds a request that is also tagged for child-directed treatment, besides the
    /// non-personalized extra.
    /// </summary>
    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
                .TagForChildDirectedTreatment(true)
                .AddExtra("npa", "1")
                .Build();
    }
    
    /// <summary>
    /// Does nothing if no interstitial was requested or it has not loaded; IsInterstitialLoad gives
    /// the same check.
    /// </summary>
    public void ShowInterstitial()
    {
        if( m_Interstitial == null )
            return;

        if (m_Interstitial.IsLoaded()) 
        {
            // Pauses the game on iOS only; HandleInterstitialClosed sets timeScale back to 1 on
            // the same platform.
            if( Application.platform == RuntimePlatform.IPhonePlayer )
                Time.timeScale = 0.0f;

            m_Interstitial.Show();
        }
    }

    
    public void ShowRewardBasedVideo()
    {        
        if( m_VideoReward == null )
            return;

        // On iOS the game is paused here when a video is ready to show; HandleRewardBasedVideoClosed
        // sets timeScale back to 1.
        if( Application.platform == RuntimePlatform.IPhonePlayer && m_VideoReward.IsLoaded() )
            Time.timeScale = 0.0f;

        m_VideoReward.Show();
    }

    /// <summary>
    /// Acts on the current banner without a new request; it does nothing before the first
    /// LoadBanner.
    /// </summary>
    public void HideBanner()
    {
        if( m_BannerView != null )
        {
            m_BannerView.Hide();
        }
    }

    public void ShowBanner()
    {
        if( m_BannerView != null )
        {
            m_BannerView.Show();
        }
    }

    public bool IsInterstitialLoad()
    {
        if( m_Interstitial == null )
            return false;

        // Always false in the Windows editor, whatever the SDK reports.
        return (Application.platform != RuntimePlatform.WindowsEditor) ? m_Interstitial.IsLoaded() : false;
    }

        public bool IsVideoRewardLoaded()
    {
        if( m_VideoReward == null )
            return false;

         return m_VideoReward.IsLoaded();
    }
    //---------------------------------------------------------------------------------------------
    #region Banner callback handlers
    //---------------------------------------------------------------------------------------------
    
    public void HandleAdLoaded(object sender, EventArgs args)
    {
        // Each banner hook is skipped while it is null, so a caller may leave any of them unset.
        if( m_BannerReady != null)
            m_BannerReady();
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log( "BANNER FAILED ");
        if( m_BannerFailed != null)
            m_BannerFailed();
    }

    public void HandleAdOpening(object sender, EventArgs args)
    {
    }
    
    public void HandleAdClosed(object sender, EventArgs args)
    {
    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
    }

    
    //---------------------------------------------------------------------------------------------
    #endregion

//---------------------------------------------------------------------------------------------
    #region Interstitial callback handlers
    //---------------------------------------------------------------------------------------------
    
 

    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        // m_InterstitialLoaded survives a failed load, unlike the open and close hooks.
        if( m_InterstitialLoaded != null)
            m_InterstitialLoaded();
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // A failed load clears the open and close hooks, so a caller must set them again before
        // showing a later interstitial.
        m_InterstitialClose = null;
        m_InterstitialOpen = null;
    }

    public void HandleInterstitialOpening(object sender, EventArgs args)
    {
        if( m_InterstitialOpen != null)
            m_InterstitialOpen();
    }
    
    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        // Time is restored before the close hook runs, so the hook finds the game running again.
        if(Application.platform == RuntimePlatform.IPhonePlayer )
            Time.timeScale = 1.0f;

        if( m_InterstitialClose != null)
            m_InterstitialClose();

        // Requests the next interstitial right away; RequestInterstitial unhooks and destroys the
        // closed one.
        LoadInterstitial();
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
    }
    
    //---------------------------------------------------------------------------------------------
    #endregion
    


//---------------------------------------------------------------------------------------------
    #region Video reward callback handlers
    //---------------------------------------------------------------------------------------------
    
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
    // Only logged; poll IsVideoRewardLoaded to learn whether a video is ready.
    Debug.Log( "VIDEO LOADED");  
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log( "VIDEO FAILED " + args.Message);  
        // No retry is made here; the failed hook decides whether to call LoadVideoReward again.
        if( m_VideoRewardFailed != null)
            m_VideoRewardFailed();
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
    }


    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Pairs with the iOS pause in ShowRewardBasedVideo.
        if( Application.platform == RuntimePlatform.IPhonePlayer )
            Time.timeScale = 1.0f;

        if( m_VideoRewardClose != null)
            m_VideoRewardClose();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        Debug.Log( "VIDEO REWARDED"); 
        string type = args.Type;
        double amount = args.Amount;
        // Receivers cast index 0 to string and index 1 to double: a reward of 5 "coins" arrives as
        // { "coins", 5.0 }.
        object[] dataAmountAndType  = { type, amount };
        if( m_VideoRewardOK != null)
            m_VideoRewardOK(dataAmountAndType);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
         Debug.Log( "VIDEO LEFT APPLICATION" ); 
    }
    
    //---------------------------------------------------------------------------------------------
    #endregion
    
    //---------------------------------------------------------------------------------------------
    void OnDestroy()
    {
        // Destroy Ads
        if( m_BannerView != null)
            m_BannerView.Destroy();
        // Only the banner and the interstitial are destroyed; the shared video singleton is left
        // as it is.
        if( m_Interstitial != null)
        m_Interstitial.Destroy();
    }
}
}//End ns Nortavex
