#region

using GoogleMobileAds.Common;

#endregion

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Purchase handed to the app. The app reports the outcome back through RecordResolution.
    /// </summary>
    public interface ICustomInAppPurchase
    {
        ///<summary>Returns the product ID.</summary>
        string ProductId { get; }

        ///<summary>Records the purchase resolution.</summary>
        ///<param name="resolution">The resolution type of the purchase.</param>
        void RecordResolution(PurchaseResolutionType resolution);
    }
}
