// Stand-in for the Tapjoy SDK's Tapjoy (headless stand-in): connects by itself on the frame after
// the game first touches it (as the SDK's auto-connect does) and reports success; the user id and
// tracked purchases are recorded and written to the log.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        private static readonly List<string> trackedPurchases = new List<string>();

        static Tapjoy()
        {
            Engine.Post(Connect);
        }

        public static event Action OnConnectSuccess;

        public static event Action OnConnectFailure;

        public static event Action<string> OnSetUserIDFailure;

        internal static bool IsConnected { get; private set; }

        internal static string UserId { get; private set; }

        internal static List<string> TrackedPurchases { get { return trackedPurchases; } }

        public static void SetUserID(string userId)
        {
            if (string.IsNullOrEmpty(userId))
            {
                if (OnSetUserIDFailure != null)
                    OnSetUserIDFailure("user id is empty");
                return;
            }
            UserId = userId;
            Debug.Log("[Tapjoy stand-in] user id " + userId);
        }

        public static void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId)
        {
            var entry = productId + " " + productPrice.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + currencyCode;
            lock (trackedPurchases)
                trackedPurchases.Add(entry);
            Debug.Log("[Tapjoy stand-in] purchase tracked: " + entry);
        }

        private static void Connect()
        {
            IsConnected = true;
            if (OnConnectSuccess != null)
                OnConnectSuccess();
        }
    }
}
