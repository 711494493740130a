/*
 * Explicit codes; NEW is 0 and the default, while NONE is 1.
 */
namespace Calleza.Enums
{
	public enum FriendActivity
	{
	    NEW = 0,
        NONE = 1,
        LOW = 2,
        NORMAL = 3,
        HIGH = 4
	}
}
