#region

using System;
using GoogleMobileAds.Api;

#endregion

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Internal to its assembly. It loads custom native template ads and reports load failure
    /// through an event.
    /// </summary>
    internal interface IAdLoaderClient
    {
        /// <summary>
        ///     Ad failed to load callback.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        ///     CustomTemplateAd received callback.
        /// </summary>
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        ///     Loads a ad.
        /// </summary>
        /// <param name="request">Ad request which contains targeting information.</param>
        void LoadAd(AdRequest request);
    }
}
