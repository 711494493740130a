// Stand-in for the Tapjoy SDK's TJPlacement (headless stand-in): a content request succeeds on the
// next frame once Tapjoy is connected (and fails before), after which the content is ready; showing
// it displays nothing, uses the content up, and reports it dismissed on the next frame. No placement
// carries reward or purchase actions, so OnRewardRequest and OnPurchaseRequest are never raised.
using System;
using UnityStandIn;

namespace TapjoyUnity
{
    public class TJPlacement
    {
        private readonly string name;
        private bool contentAvailable;

        private TJPlacement(string placementName)
        {
            name = placementName;
        }

        public static event Action<TJPlacement> OnRequestSuccess;

        public static event Action<TJPlacement, string> OnRequestFailure;

        public static event Action<TJPlacement> OnContentReady;

        public static event Action<TJPlacement> OnContentShow;

        public static event Action<TJPlacement> OnContentDismiss;

        public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;

        public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

        public static TJPlacement CreatePlacement(string placementName)
        {
            return new TJPlacement(placementName);
        }

        public string GetName()
        {
            return name;
        }

        public bool IsContentAvailable()
        {
            return contentAvailable;
        }

        public void RequestContent()
        {
            Engine.Post(() =>
            {
                if (!Tapjoy.IsConnected)
                {
                    if (OnRequestFailure != null)
                        OnRequestFailure(this, "Tapjoy SDK is not connected");
                    return;
                }
                if (OnRequestSuccess != null)
                    OnRequestSuccess(this);
                contentAvailable = true;
                if (OnContentReady != null)
                    OnContentReady(this);
            });
        }

        public void ShowContent()
        {
            if (!contentAvailable)
                return;
            contentAvailable = false;
            if (OnContentShow != null)
                OnContentShow(this);
            Engine.Post(() =>
            {
                if (OnContentDismiss != null)
                    OnContentDismiss(this);
            });
        }
    }
}
