/*
 * Shows two kinds of ads from one scene singleton: rewarded videos through Unity Ads and
 * interstitials through Google Mobile Ads. Start initializes Unity Ads for the current platform,
 * points the shared ShowOptions at OnAdWatchedCallback and loads the first interstitial, so both
 * show paths depend on Start having run. A rewarded video stores the caller's action in a static
 * field that runs only when the video finishes. Interstitials are gated by a configured interval,
 * the loaded state and the game-data ads flag. Each close or load failure requests a fresh
 * interstitial.
 */
using System;
using EatMe.Config;
using EatMe.Scripts.Util;
using GoogleMobileAds.Api;
using Toolbox.Util;
using UnityEngine;
using UnityEngine.Advertisements;
using Debug = UnityEngine.Debug;

namespace EatMe.Ads
{
    public class AdsService : MonoSingleton<AdsService>
    {
        public class RewardableVideoAdNotReadyException : Exception
        {
            public RewardableVideoAdNotReadyException()
            {
            }
        }

        private const string UNITY_REWARD_VIDEO_AD_ID = @"rewardedVideo";
        private InterstitialAd interstitial;
        private readonly ShowOptions videoShowOptions = new ShowOptions();
        private DateTime lastShowAdDateTime;
        private string UnityAdsGameIdIOS = @"YOUR_UNITY_ADS_GAME_ID_IOS";
        private string UnityAdsGameIdAndroid = @"YOUR_UNITY_ADS_GAME_ID_ANDROID";
        private const string AD_UNIT_ID = @"YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";

        /// <summary>
        /// Reports false instead of throwing: any exception from the Unity Ads checks is logged and
        /// the getter falls through to false.
        /// </summary>
        public bool RewardableVideoAdReady
        {
            get
            {
                try
                {
                    return
                        Advertisement.isSupported &&
                        Advertisement.IsReady(UNITY_REWARD_VIDEO_AD_ID);
                }
                catch (Exception exc)
                {
                    UnityEngine.Debug.LogError("Error checking if ads are avail for Unity " + exc.Message);
                }

                return false;
            }
        }

        /// <summary>
        /// Holds the reward action between ShowRewardableVideoAd and the Finished result; being
        /// static, a later show request replaces any action still pending.
        /// </summary>
        private static Action OnVideoWatched;

        private void Start()
        {
            if (Advertisement.isSupported)
            {
                // The second argument is Unity Ads test mode, so debug builds request test ads.
                Advertisement.Initialize(PlatformHelper.IsIosPlayer() ? UnityAdsGameIdIOS : UnityAdsGameIdAndroid,
                    Debug.isDebugBuild);
            }

            videoShowOptions.resultCallback = OnAdWatchedCallback;
            RequestInterstitial();
        }

        public void ShowRewardableVideoAd(Action callBack)
        {
            if (RewardableVideoAdReady)
            {
                // Stored only on this branch; when no ad is ready the caller's action is dropped
                // and only a warning is logged.
                OnVideoWatched = callBack;
                Advertisement.Show(UNITY_REWARD_VIDEO_AD_ID, videoShowOptions);
            }
            else
            {
                UnityEngine.Debug.LogWarning("Rewardable ad not ready! But asked to show ads.");
            }
        }

        private void OnAdWatchedCallback(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    // Only a finished video pays out; skipped and failed results just log, leaving
                    // the stored action in place until the next show replaces it.
                    if (OnVideoWatched != null)
                    {
                        OnVideoWatched();
                    }

                    OnVideoWatched = null;
                    break;
                case ShowResult.Skipped:
                    UnityEngine.Debug.LogWarning("Ad status: " + result);
                    break;
                case ShowResult.Failed:
                    UnityEngine.Debug.LogWarning("Ad status: " + result);
                    break;
            }
        }

        private void RequestInterstitial()
        {
            // Each call builds a new InterstitialAd and subscribes the close and failure handlers,
            // which call back here, so a new ad starts loading after every close or failed load.
            this.interstitial = new InterstitialAd(AD_UNIT_ID);

            // Create an empty ad request.
            AdRequest request = new AdRequest.Builder().Build();
            this.interstitial.LoadAd(request);

            // Called when the ad is closed.
            this.interstitial.OnAdClosed += OnInterstitiaAdClosed;
            // Called when an ad request failed to load.
            this.interstitial.OnAdFailedToLoad += OnInterstitiaAdFailedToLoad;
           
        }

        private void OnInterstitiaAdClosed(object sender, EventArgs args)
        {
            RequestInterstitial();
            // The interstitial stood in front of the continue screen, which follows it.
            MonoSingleton<WorldService>.Instance.ShowGameContinue();
        }

        private void OnInterstitiaAdFailedToLoad(object sender, EventArgs args)
        {
            RequestInterstitial();
        }

        public void ShowInterstitial()
        {
            if (IsReadyToShowContinueAdv())
            {
                // The timestamp is taken when the ad is shown, so the interval in
                // IsReadyToShowContinueAdv counts from the show, not from the close.
                this.lastShowAdDateTime = DateTime.Now;
                interstitial.Show();
            }
        }

        /// <summary>
        /// True only when interstitials are enabled, ads are not hidden (SM_HIDE_ADS, the no-ads
        /// purchase), the configured interval has passed since the last show, and an ad is loaded.
        /// </summary>
        public bool IsReadyToShowContinueAdv()
        {
            float showEveryXSeconds =
                ConfigService.Instance.GetConfigFloat(ConfigNames.SHOW_AD_EVENT_INTERVAL_SECONDS);
            bool couldShowAd = false;
            // A configured value of -1 turns interstitials off. Otherwise, with an interval of 120
            // seconds and a last show at 10:00:00, the check passes from 10:02:00 on; before any
            // show the timestamp is DateTime's default minimum, so only the loaded state and the
            // ads flag matter.
            if (showEveryXSeconds != SHOW_AD_EVENT_INTERVAL_SECONDS_DISABLE_VALUE)
            {
                DateTime nextShowTime = this.lastShowAdDateTime.AddSeconds(showEveryXSeconds);
                var couldShowAdTime = DateTime.Now >= nextShowTime;
                couldShowAd = couldShowAdTime && interstitial.IsLoaded() && EatMe.Scripts.GameData.GameDataContainer.AdsEnabled;
            }

            return couldShowAd;
        }

        private const int SHOW_AD_EVENT_INTERVAL_SECONDS_DISABLE_VALUE = -1;
    }
}
