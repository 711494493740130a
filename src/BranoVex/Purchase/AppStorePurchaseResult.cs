/*
 * CAN_NOT_CONNECT, not SUCCESS, is 0, so an unset result reads as a connection failure.
 */
namespace BranoVex.Purchase
{
	public enum AppStorePurchaseResult : int
	{
		CAN_NOT_CONNECT = 0,
		USER_CANCELLED = 1,
		OTHER = 2,
		SUCCESS = 3,
		ITEM_ALREADY_OWNED = 4
	}
}
