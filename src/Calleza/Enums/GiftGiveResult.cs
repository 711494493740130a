/*
 * ERROR, not SUCCESS, is 0, so an unset result reads as ERROR.
 */
namespace Calleza.Enums
{
	public enum GiftGiveResult
	{
	    ERROR = 0,
        SUCCESS = 1,
        INVALID = 2
	}
}
