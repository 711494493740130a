/*
 * Explicit codes; TOURNAMENT is 0, making it the default game type.
 */
namespace Calleza.Enums
{
	public enum GameType : int
	{
        TOURNAMENT = 0,
        DEATH_MATCH = 1,
        PRACTICE = 2
	}
}
