/*
 * Explicit codes; SUCCESS is 0, so an unset response reads as SUCCESS.
 */
namespace Calleza.Enums
{
	public enum MasterAuthResponse
	{
	    SUCCESS = 0,
        FAILED = 1,
        ERROR = 2,
        BANNED = 3,
        NOT_ACTIVE = 4,
        FB_ACCOUNT_ALREADY_EXIST_ON_DEVICE = 5, 
	}
}
