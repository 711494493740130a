#region

using System;
using GoogleMobileAds.Api;

#endregion

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Internal client behind a native express ad. LoadAd takes no ad unit, size or position, so
    /// CreateNativeExpressAdView must supply them before a load. Show, hide and destroy act on that
    /// view, and ad events arrive as EventHandler events that are null while nobody subscribes.
    /// </summary>
    internal interface INativeExpressAdClient
    {
        /// <summary>
        ///     Ad loaded callback.
        /// </summary>
        event EventHandler<EventArgs> OnAdLoaded;

        /// <summary>
        ///     Ad failed to load callback.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        ///     Ad opening callback.
        /// </summary>
        event EventHandler<EventArgs> OnAdOpening;

        /// <summary>
        ///     Ad closing callback.
        /// </summary>
        event EventHandler<EventArgs> OnAdClosed;

        /// <summary>
        ///     Ad leaving application callback.
        /// </summary>
        event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        ///     Creates the native express ad view.
        /// </summary>
        /// <param name="adUnitId">Ad unit ID.</param>
        /// <param name="adSize">Ad size.</param>
        /// <param name="position">Ad position.</param>
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize,
            AdPosition position);

        /// <summary>
        ///     Loads a ad.
        /// </summary>
        /// <param name="request">AdRequest that contains targeting information.</param>
        void LoadAd(AdRequest request);

        /// <summary>
        ///     Show the native express ad view.
        /// </summary>
        void ShowNativeExpressAdView();

        /// <summary>
        ///     Hide the native express ad view.
        /// </summary>
        void HideNativeExpressAdView();

        /// <summary>
        ///     Destroy the native express ad view.
        /// </summary>
        void DestroyNativeExpressAdView();
    }
}
