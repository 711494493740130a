/*
 * Declares purchase calls for managed and consumable products, each by product id.
 */
namespace BranoVex.InAppPurchase
{
    public interface IServiceIAP
    {
        void PurchaseManagedProduct(string productId);

        void PurchaseConsumableProduct(string productId);
    }
}
