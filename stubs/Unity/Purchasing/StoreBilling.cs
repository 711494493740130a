// Stand-in for the platform store's in-app billing plug-in (Google Play billing / App Store),
// headless: there is no store here, so it answers unpaid. Every purchase fails with
// CAN_NOT_CONNECT unless a test's own call to StoreBilling.SetPurchasesSucceed(true) lets
// purchases succeed. Answers come at the start of the next frame, as a store's callback would;
// managed (non-consumable) products bought successfully are remembered for RestorePurchases.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

namespace UnityEngine.Purchasing
{
    public static class StoreBilling
    {
        /// <summary>
        /// Result codes of the plug-in, in the numbering of the game's AppStorePurchaseResult.
        /// </summary>
        public const int CAN_NOT_CONNECT = 0;
        public const int USER_CANCELLED = 1;
        public const int OTHER = 2;
        public const int SUCCESS = 3;
        public const int ITEM_ALREADY_OWNED = 4;

        private static readonly object sync = new object();
        private static readonly List<string> ownedProducts = new List<string>();
        private static readonly List<string> purchases = new List<string>();
        private static bool purchasesSucceed;

        /// <summary>
        /// Product id and result code of each finished purchase.
        /// </summary>
        public static event Action<string, int> OnPurchaseFinished;

        /// <summary>
        /// For tests: makes the following purchases succeed (true) or fail unpaid again (false).
        /// </summary>
        public static void SetPurchasesSucceed(bool succeed)
        {
            lock (sync)
                purchasesSucceed = succeed;
        }

        /// <summary>
        /// Every purchase asked for, in order, as "productId" — for tests.
        /// </summary>
        public static string[] Purchases
        {
            get { lock (sync) return purchases.ToArray(); }
        }

        public static void Purchase(string productId, bool consumable)
        {
            int result;
            lock (sync)
            {
                purchases.Add(productId);
                if (!purchasesSucceed)
                    result = CAN_NOT_CONNECT;
                else if (!consumable && ownedProducts.Contains(productId))
                    result = ITEM_ALREADY_OWNED;
                else
                {
                    result = SUCCESS;
                    if (!consumable)
                        ownedProducts.Add(productId);
                }
            }
            Debug.Log("[store stand-in] purchase " + productId + ": " + ResultName(result));
            Engine.Post(() =>
            {
                if (OnPurchaseFinished != null)
                    OnPurchaseFinished(productId, result);
            });
        }

        /// <summary>
        /// The managed products this device's store account owns.
        /// </summary>
        public static string[] RestorePurchases()
        {
            lock (sync)
            {
                Debug.Log("[store stand-in] restore: " + ownedProducts.Count + " owned product(s)");
                return ownedProducts.ToArray();
            }
        }

        private static string ResultName(int result)
        {
            switch (result)
            {
                case SUCCESS: return "paid";
                case ITEM_ALREADY_OWNED: return "already owned";
                default: return "not paid (no store)";
            }
        }
    }
}
