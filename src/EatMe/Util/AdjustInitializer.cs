/*
 * Starts the Adjust SDK when this singleton wakes. It uses the Android token on Android and the
 * iOS token on any other platform, and the sandbox environment in debug builds. Attribution
 * changes are forwarded to the analytics service. The Google advertising id is stored in AdId
 * whenever the SDK's callback returns it.
 */
using com.adjust.sdk;
using EatMe.Scripts.Util;
using BranoVex.Util;
using UnityEngine;
using EatMe.Analytics;

namespace EatMe.Util
{
    [RequireComponent(typeof(Adjust))]
    public class AdjustInitializer : MonoSingleton<AdjustInitializer>
    {
        public string AppTokenAndroid;
        public string AppTokeniOS;
        /// <summary>
        /// Keeps its inspector value until the getGoogleAdId callback assigns it.
        /// </summary>
        public string AdId;

        protected override void Awake()
        {
            base.Awake();

            var appToken = Application.platform == RuntimePlatform.Android ? AppTokenAndroid : AppTokeniOS;
            AdjustConfig config = new AdjustConfig(appToken, UnityEngine.Debug.isDebugBuild ? AdjustEnvironment.Sandbox : AdjustEnvironment.Production);
            config.attributionChangedDelegate = OnUpdateAttributionDetails;
            
            Adjust.start(config);
            BranoVex.Util.Debug.Log("Adjust is waking up!");

            Adjust.getGoogleAdId((id) => 
            {
                AdId = id;
                BranoVex.Util.Debug.Log("Setting Adjust AD_ID = " + AdId);
            });
        }

        /// <summary>
        /// Passes network, campaign, ad group and creative to analytics in that order.
        /// </summary>
        private void OnUpdateAttributionDetails(AdjustAttribution attributionDetails)
        {
            BranoVex.Util.Debug.Log("Received attribution settings from adjust!");
            AnalyticsService.Instance.SendAttributionDetails(attributionDetails.network, attributionDetails.campaign, attributionDetails.adgroup, attributionDetails.creative);
        }
    }
}
