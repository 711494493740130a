/*
 * Bit flags 1, 2 and 4 can combine, and the default 0 matches no member.
 */
using System;

namespace Calleza.Enums
{
    [Flags]
    public enum GameState
    {
        OFFLINE = 1 << 0,
        LOBBY = 1 << 1,
        TABLE = 1 << 2
    }
}
