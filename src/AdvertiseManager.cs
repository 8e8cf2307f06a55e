/*
 * Drives three ad networks behind one ShowAds entry point: Unity Ads for rewarded video, AdMob for
 * interstitials and a bottom banner, and Vungle for a reward-count placement. Interstitials and
 * Vungle ads are loaded on request, then shown by coroutines that poll every frame until the ad is
 * ready. Both pollers share UserInfo.IsAdsCancel: ShowAds clears it, a poller sets it after
 * showing, and a set flag stops every running poller. When a Vungle reward-count ad finishes, the
 * server is asked for the reward through ProtocolManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using UnityEngine.SocialPlatforms;

public class AdvertiseManager : SingletonGameObject<AdvertiseManager>
{
    /// <summary>
    /// Kept between calls so HideBanner can hide the banner that ShowBanner created.
    /// </summary>
    private BannerView admobBanner;
    private InterstitialAd interstitial;

    /// <summary>
    /// Shared show options. ShowRewardVideo replaces the default callback set in
    /// Initialize_UnityAds, so later non-reward shows use whichever callback was set last.
    /// </summary>
    ShowOptions option = new ShowOptions();

    public void Initialize()
    {
        Initialize_UnityAds();
        Initialize_AdMob();
        Initialize_Vungle();
    }

    /// <summary>
    /// The NoAds flag blocks only the interstitial and the banner; rewarded Unity and Vungle ads
    /// still play. Unknown types throw.
    /// </summary>
    public void ShowAds(enumAdType type, Action<ShowResult> unityAdsCallback = null)
    {
        // Cleared first so that a poller started by this call is not stopped by a flag left set by
        // an earlier ad.
        UserInfo.IsAdsCancel = false;
        switch (type)
        {
            case enumAdType.Admob:
                if (UserInfo.NoAds == 1)
                    break;
                RequestInterstitial();
                break;
            case enumAdType.UnityAds_Reward:
                ShowVideo_Unity(true, unityAdsCallback);
                break;
            case enumAdType.Vungle_RewardCount:
                LoadAds_Vungle(type);
                break;
            case enumAdType.Admob_Banner:
                if (UserInfo.NoAds == 1)
                    break;
                ShowBanner();
                break;
            default:
                throw new ArgumentOutOfRangeException("type", type, null);
        }
    }

    public void HideBanner()
    {
        if (UserInfo.NoAds == 1)
            return;
        if (admobBanner != null)
            admobBanner.Hide();
    }

    #region UnityAds
    private void Initialize_UnityAds()
    {
        UnityEngine.Advertisements.Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        option.resultCallback = HandleShowResult_UnityAds;
    }

    public void ShowVideo_Unity(bool isReward, Action<ShowResult> showResult = null)
    {
        if (!isReward)
        {
            Advertisement.Show(option);
        }
        else
        {
            ShowRewardVideo(showResult);
        }
    }

    private void ShowRewardVideo(Action<ShowResult> showResult = null)
    {
        // If no reward video is ready, only a warning is logged and the callback is never called.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            option.resultCallback = showResult;
            Advertisement.Show("rewardedVideo", option);
        }
        else
        {
            Debug.LogWarning("Can not found rewardedVideo");
        }

    }

    private void HandleShowResult_UnityAds(ShowResult result)
    {
        if (result == ShowResult.Failed)
        {
        }
        else if (result == ShowResult.Skipped)
        {
        }
        else if (result == ShowResult.Finished)
        {
        }
    }
    #endregion

    #region GoogleAdMob
    private void Initialize_AdMob()
    {
        MobileAds.Initialize("YOUR_ADMOB_APP_ID");
    }

    public void ShowBanner()
    {
        string adUnitId = "YOUR_ADMOB_BANNER_UNIT_ID";
        // The banner view is created once and reused; each call loads a fresh request into it.
        if(admobBanner == null)
            admobBanner = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);

        AdRequest request = new AdRequest.Builder().Build();
        request.TestDevices.Add("YOUR_TEST_DEVICE_ID");

        admobBanner.LoadAd(request);
    }

    public void RequestInterstitial()
    {
        // Initialize an InterstitialAd.
        string adUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
        // Each request builds a new interstitial and hooks four logging handlers to it.
        interstitial = new InterstitialAd(adUnitId);

        interstitial.OnAdLoaded += HandleOnAdLoaded;
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        interstitial.OnAdOpening += HandleOnAdOpened;
        interstitial.OnAdClosed += HandleOnAdClosed;

        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
        StartCoroutine(ShowInterstitial());
    }

    /// <summary>
    /// Waits one frame before each check. Ends if IsAdsCancel is set; otherwise shows the ad once
    /// it has loaded and sets the flag, which also stops the Vungle poller.
    /// </summary>
    IEnumerator ShowInterstitial()
    {
        while (true)
        {
            yield return 0;
            if (UserInfo.IsAdsCancel)
                yield break;
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
                UserInfo.IsAdsCancel = true;
                yield break;
            }
        }
    }

    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
          "HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
    }

    public void HandleOnAdLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
    }
    #endregion

    #region Vungle
    private static String appID = String.Empty;
    static string iosAppID = "YOUR_VUNGLE_IOS_APP_ID";
    static string androidAppID = "YOUR_VUNGLE_ANDROID_APP_ID";

    void Initialize_Vungle()
    {
        initializeEventHandlers();
        appID = androidAppID;
        Dictionary<string, Boolean> placements = new Dictionary<string, bool>
        {
            {"YOUR_VUNGLE_REWARDCOUNT_PLACEMENT_ID", true}
        };

        // The placement IDs are copied from the dictionary keys into the array Vungle.init
        // expects; the true values are not passed on.
        string[] placementsArray = new string[placements.Keys.Count];
        placements.Keys.CopyTo(placementsArray, 0);
        Vungle.init(appID, placementsArray);
    }

    void initializeEventHandlers()
    {
        System.Action<String> adStartedEvent = placementID => {
            return;
        };

        System.Action<String, AdFinishedEventArgs> adEndedEvent = (placementID, args) => {
            // Only the reward-count placement triggers a server reward request. It does so
            // whenever that ad ends, without checking the finish arguments.
            if (placementID.Equals("YOUR_VUNGLE_REWARDCOUNT_PLACEMENT_ID"))
            {
                SingletonGameObject<ProtocolManager>.Instance.ReqAdsRewardResult();
            }
            return;
        };

        System.Action<String, Boolean> adPlayableEvent = (placementID,
            adPlayable) => {
                return;
            };

        System.Action<String> adLogEvent = (log) => {
            return;
        };

        System.Action initializeEvent = () => {
            return;
        };

        Vungle.onAdStartedEvent += adStartedEvent;
        Vungle.onAdFinishedEvent += adEndedEvent;
        Vungle.adPlayableEvent += adPlayableEvent;
        Vungle.onLogEvent += adLogEvent;
        Vungle.onInitializeEvent += initializeEvent;
    }

    public void LoadAds_Vungle(enumAdType type)
    {
        // Any type other than Vungle_RewardCount falls back to the rewarded placement ID.
        string id = "YOUR_VUNGLE_REWARDED_PLACEMENT_ID";

        switch (type)
        {
            case enumAdType.Vungle_RewardCount:
                id = "YOUR_VUNGLE_REWARDCOUNT_PLACEMENT_ID";
                break;
        }

        Vungle.loadAd(id);

        StartCoroutine(ShowAds_Vungle(id));
    }
    /// <summary>
    /// Same polling as ShowInterstitial, but checks Vungle availability for the given placement.
    /// </summary>
    IEnumerator ShowAds_Vungle(string id)
    {
        while (true)
        {
            yield return 0;
            if (UserInfo.IsAdsCancel)
                yield break;
            if (Vungle.isAdvertAvailable(id))
            {
                Vungle.playAd(id);
                UserInfo.IsAdsCancel = true;
                yield break;
            }
        }
    }
    #endregion
}
