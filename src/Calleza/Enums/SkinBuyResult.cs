/*
 * SUCCESS is 0; ALREADY_BOUGH is 2 here but 4 in PurchaseResult.
 */
namespace Calleza.Enums
{
	public enum SkinBuyResult
	{
		SUCCESS = 0,
        INVALID = 1,
        ALREADY_BOUGH = 2,
        NOT_ENOUGH_CURRENCY = 3
	}
}
