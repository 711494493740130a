#region

using GoogleMobileAds.Common;

#endregion

namespace GoogleMobileAds.Api
{
    // Ad Position
    public enum AdPosition
    {
        /// <summary>
        /// Top is zero, so an unset position means Top.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    };

    /// <summary>
    /// Unknown is zero, the default gender.
    /// </summary>
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }

    /// <summary>
    /// CustomTemplate is the only native ad type declared.
    /// </summary>
    public enum NativeAdType
    {
        CustomTemplate,
    }

    public enum PurchaseResolutionType
    {
        /// <summary>
        ///     The purchase failed to complete and should be tried again later.
        /// </summary>
        Failure,

        /// <summary>
        ///     The purchase completed and is recorded as fullfilled.
        /// </summary>
        Success,

        /// <summary>
        ///     There was an error processing the purchase.
        /// </summary>
        Cancelled,

        /// <summary>
        ///     The product is not recognized and should not be processed.
        /// </summary>
        InvalidProduct
    }
}
