/*
 * Same names and codes as PurchaseResult; SUCCESS is 0 and the default.
 */
namespace Calleza.Enums
{
    public enum PurcahseResult : int
    {
        SUCCESS = 0,
        INVALID = 1,
        ERROR = 2,
        NOT_ENOUGH_CURRENCY = 3,
        ALREADY_BOUGH = 4,
    }
}
