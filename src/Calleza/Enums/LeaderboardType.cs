/*
 * Explicit codes; GLOBAL is 0 and the default, and LOCAL is 1.
 */
namespace Calleza.Enums
{
	public enum LeaderboardType : int
	{
	    GLOBAL = 0,
        LOCAL = 1,

	}
}
