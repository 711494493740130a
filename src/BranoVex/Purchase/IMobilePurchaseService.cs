using System;

namespace BranoVex.Purchase
{
    /// <summary>
    /// Interface representing the required implementation for any Mobile purchase service.
    /// This may include Android or iOS in-app purchases.
    /// </summary>
    public interface IMobilePurchaseService
    {
        /// <summary>
        /// Event emitter to notify any subscribed objects that the in-game purchase was successful.
        /// </summary>

        event Action<string> OnSuccessfulPurchase;

        #region Public Methods

        /// <summary>
        /// Managed products are bought once; consumables can be bought again.
        /// </summary>
        void PurchaseManagedProduct(string productId);

        void PurchaseConsumableProduct(string productId);

        /// <summary>
        /// Restored products are reported through OnSuccessfulPurchase.
        /// </summary>
        void RestorePurchases();
        #endregion
    }
}
