/*
 * Explicit codes; WAITING is 0 and the default, then COUNTDOWN and STARTED.
 */
namespace Calleza.Enums
{
    public enum WorldGameState
    {
        WAITING = 0,
        COUNTDOWN = 1,
        STARTED = 2
    }
}
