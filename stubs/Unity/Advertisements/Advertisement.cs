// Stand-in for Unity Ads' Advertisement (headless stand-in): initialization completes on the next
// frame, after which every placement is ready; a shown ad displays nothing and reports Finished on
// the next frame (Failed when Unity Ads was not initialized).
using UnityStandIn;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        private static bool initializing;
        private static bool initialized;

        public static bool isSupported { get { return true; } }

        public static void Initialize(string gameId, bool testMode)
        {
            if (initializing || initialized)
                return;
            initializing = true;
            Debug.Log("[Unity Ads stand-in] initializing game " + gameId + (testMode ? " (test mode)" : ""));
            Engine.Post(() =>
            {
                initializing = false;
                initialized = true;
            });
        }

        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = initialized ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log("[Unity Ads stand-in] ad " + (string.IsNullOrEmpty(placementId) ? "(default placement)" : placementId) + ": " + result);
            Engine.Post(() =>
            {
                if (showOptions != null && showOptions.resultCallback != null)
                    showOptions.resultCallback(result);
            });
        }
    }
}
