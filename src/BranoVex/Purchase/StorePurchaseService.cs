/*
 * Forwards purchase requests to StoreBilling, whose second argument tells a consumable from a
 * managed product, and turns its finished callback into OnSuccessfulPurchase. RestorePurchases
 * reports each product id that StoreBilling returns, synchronously, through the same event.
 */
using System;
using UnityEngine.Purchasing;
using Debug = BranoVex.Util.Debug;

namespace BranoVex.Purchase
{
    /// <summary>
    /// IMobilePurchaseService over the platform store's billing plug-in: purchases go to the
    /// store, and a product reported paid (or, for a managed product, already owned) is announced
    /// through OnSuccessfulPurchase.
    /// </summary>
    public class StorePurchaseService : IMobilePurchaseService
    {
        public event Action<string> OnSuccessfulPurchase;

        public StorePurchaseService()
        {
            StoreBilling.OnPurchaseFinished += OnPurchaseFinished;
        }

        public void PurchaseManagedProduct(string productId)
        {
            StoreBilling.Purchase(productId, false);
        }

        public void PurchaseConsumableProduct(string productId)
        {
            StoreBilling.Purchase(productId, true);
        }

        public void RestorePurchases()
        {
            foreach (var productId in StoreBilling.RestorePurchases())
            {
                ReportSuccess(productId);
            }
        }

        private void OnPurchaseFinished(string productId, int resultCode)
        {
            // The raw code is cast to AppStorePurchaseResult; any other result, an undefined code
            // included, is only logged.
            var result = (AppStorePurchaseResult)resultCode;
            switch (result)
            {
                case AppStorePurchaseResult.SUCCESS:
                case AppStorePurchaseResult.ITEM_ALREADY_OWNED:
                    ReportSuccess(productId);
                    break;
                default:
                    Debug.LogWarningFormat("Store purchase of {0} failed: {1}", productId, result);
                    break;
            }
        }

        private void ReportSuccess(string productId)
        {
            // The event may have no subscribers, so it is checked for null first.
            if (OnSuccessfulPurchase != null)
            {
                OnSuccessfulPurchase(productId);
            }
        }
    }
}
