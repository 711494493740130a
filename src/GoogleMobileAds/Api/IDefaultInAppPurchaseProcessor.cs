/*
 * Contract for handling completed in-app purchases, checking a SKU's validity, and supplying the
 * Android public key.
 */
#region

using GoogleMobileAds.Common;

#endregion

namespace GoogleMobileAds.Api
{
    public interface IDefaultInAppPurchaseProcessor
    {
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        bool IsValidPurchase(string sku);

        string AndroidPublicKey { get; }
    }
}
