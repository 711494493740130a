// Stand-in for the Adjust SDK's Adjust (headless stand-in): start records the configuration and
// refuses one without an app token, as the SDK does; a started install is attributed once, as an
// organic install (remembered in PlayerPrefs as the SDK remembers it on the device), and the
// attribution callback hears it on the next frame. The Google advertising id is derived from
// SystemInfo.deviceUniqueIdentifier.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityStandIn;

namespace com.adjust.sdk
{
    public class Adjust : MonoBehaviour
    {
        private const string AttributionKey = "Adjust.StandIn.Attribution";

        internal static AdjustConfig StartedConfig { get; private set; }

        public static void start(AdjustConfig adjustConfig)
        {
            if (adjustConfig == null || string.IsNullOrEmpty(adjustConfig.AppToken))
            {
                Debug.LogWarning("[Adjust stand-in] missing app token, Adjust not started");
                return;
            }
            if (StartedConfig != null)
                return;
            StartedConfig = adjustConfig;
            Debug.Log("[Adjust stand-in] started with app token " + adjustConfig.AppToken + " in " + adjustConfig.Environment);
            if (PlayerPrefs.HasKey(AttributionKey))
                return;
            PlayerPrefs.SetString(AttributionKey, "Organic");
            PlayerPrefs.Save();
            var attribution = new AdjustAttribution { network = "Organic", campaign = "", adgroup = "", creative = "" };
            Engine.Post(() =>
            {
                if (adjustConfig.attributionChangedDelegate != null)
                    adjustConfig.attributionChangedDelegate(attribution);
            });
        }

        public static void getGoogleAdId(Action<string> onDeviceIdsRead)
        {
            string id;
            using (var md5 = MD5.Create())
                id = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes("adid:" + SystemInfo.deviceUniqueIdentifier))).ToString();
            Engine.Post(() =>
            {
                if (onDeviceIdsRead != null)
                    onDeviceIdsRead(id);
            });
        }
    }
}
