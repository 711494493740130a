#region

using System.Collections.Generic;

#endregion

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Internal client for one custom native ad. Assets are read by string key, and
    /// GetAvailableAssetNames lists the keys. GetImageByteArray returns null for a key with no
    /// image. Clicks and impressions are reported through PerformClick and RecordImpression.
    /// </summary>
    internal interface ICustomNativeTemplateClient
    {
        /// <summary>
        ///     Gets the ID for this CustomNativeAd instance.
        /// </summary>
        string GetTemplateId();

        /// <summary>
        ///     Gets the image asset corresponding to the key provided.
        /// </summary>
        /// <returns>Image asset corresponding to the key or null if there is no asset mapping for the specified key.</returns>
        /// <param name="key">Key for the image asset.</param>
        byte[] GetImageByteArray(string key);

        /// <summary>
        ///     Gets a list of names for all the available assets.
        /// </summary>
        /// <returns>List of available asset names.</returns>
        List<string> GetAvailableAssetNames();

        /// <summary>
        ///     Gets a string corresponding to a string asset such as headline, caption, etc.
        /// </summary>
        /// <returns>String corresponding to the asset key.</returns>
        /// <param name="key">Asset key.</param>
        string GetText(string key);

        /// <summary>
        ///     Performs the click action corresponding to the asset.
        /// </summary>
        /// <param name="assetName">Name of the asset.</param>
        void PerformClick(string assetName);

        /// <summary>
        ///     Records an impression to admob.
        /// </summary>
        void RecordImpression();
    }
}
