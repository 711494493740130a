using System;

namespace BranoVex.Network.Packets
{
    /// <summary>
    /// <para>Enum for defining the type of packet id that want to handle for <see cref="IProtocol"/></para>
    /// </summary>
    public enum PacketIdType
    {
        /// <summary>
        /// Selects how many bytes a packet id takes: one, two or four.
        /// </summary>
        BYTE = 0,
        SHORT = 1,
        INT = 2
    }
}
