/*
 * Implicit codes from PRODUCT_ID at 0 to ALL_SKIN_PACKS at 4, set by declaration order.
 */
namespace Calleza.Enums
{
    public enum SaleType
    {
        PRODUCT_ID,
        ALL_CHIPS_PACKS,
        ALL_GOLD_PACKS,
        ALL_CHEST_PACKS,
        ALL_SKIN_PACKS
    }
}
