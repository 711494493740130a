#region

using GoogleMobileAds.Common;

#endregion

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Implemented by the app to receive each purchase the plugin reports.
    /// </summary>
    public interface ICustomInAppPurchaseProcessor
    {
        ///<summary>Processes the purchase result provided by the plugin.</summary>
        ///<param name="purchase">The purchase instance containing the result of the purchase.</param>
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}
