using System;

namespace BranoVex.Network.Buffer
{
    /// <summary>
    /// Enum for the order in which the bytes of multi-byte values are stored
    /// </summary>
    public enum ByteOrder
    {
        /*
         * Most significant byte first
         */
        BIG_ENDIAN,
        /*
         * Least significant byte first
         */
        LITTLE_ENDIAN
    }
}
