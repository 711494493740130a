#region

using System;
using GoogleMobileAds.Api;

#endregion

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Internal client behind a banner ad. LoadAd takes no ad unit, size or position, so
    /// CreateBannerView must supply them before a load. Load results, opening, closing and leaving
    /// the app arrive as EventHandler events, which are null while nobody subscribes.
    /// </summary>
    internal interface IBannerClient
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
        ///     Creates the banner view.
        /// </summary>
        /// <param name="adUnitId">Ad unit ID.</param>
        /// <param name="adSize">Ad size.</param>
        /// <param name="position">Ad position.</param>
        void CreateBannerView(string adUnitId, AdSize adSize,
            AdPosition position);

        /// <summary>
        ///     Loads a ad.
        /// </summary>
        /// <param name="request">AdRequest that contains targeting information.</param>
        void LoadAd(AdRequest request);

        /// <summary>
        ///     Show the banner view.
        /// </summary>
        void ShowBannerView();

        /// <summary>
        ///     Hide the banner view.
        /// </summary>
        void HideBannerView();

        /// <summary>
        ///     Destroy the banner view.
        /// </summary>
        void DestroyBannerView();
    }
}
