#region

using GoogleMobileAds.Common;

#endregion

namespace GoogleMobileAds.Api
{
    /// <summary>
    ///     Represents an in app purchase result from plugin.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>Returns the product ID.</summary>
        string ProductId { get; }

        /// <summary>
        ///     Finishes the pending purchase.
        /// </summary>
        void FinishPurchase();
    }
}
