// Stand-in for the Tapjoy SDK's TJPlacement (headless stand-in): a content request succeeds on the
// next frame once Tapjoy is connected (and fails before), after which the content is ready; showing
// it displays nothing, uses the content up, and reports it dismissed on the next frame. No placement
// carries purchase actions; a reward action comes only from a test's own call to GrantReward.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace TapjoyUnity
{
    public class TJPlacement
    {
        private static readonly List<TJPlacement> created = new List<TJPlacement>();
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
            var placement = new TJPlacement(placementName);
            created.Add(placement);
            return placement;
        }

        /// <summary>
        /// For tests: Tapjoy grants a reward (an offer completed) through the placement of that
        /// name, whose OnRewardRequest is raised on the next frame.
        /// </summary>
        public static void GrantReward(string placementName, string itemId, int quantity)
        {
            var placement = created.FindLast(p => p.name == placementName);
            Engine.Post(() =>
            {
                if (placement != null && OnRewardRequest != null)
                    OnRewardRequest(placement, new TJActionRequest("reward-" + itemId), itemId, quantity);
            });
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
