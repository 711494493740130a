using BranoVex.Network.Buffer;
using BranoVex.Network.Crypto;

namespace BranoVex.Network.Packets
{
    /// <summary>
    ///     <para>Packet factory is an interface for a creational design pattern used in wrapping packet chunks dynamically using inheritance.</para>
    /// </summary>
    public interface IPacketFactory
    {
        /// <summary>
        /// cryptContext is optional and defaults to null.
        /// </summary>
        Packet CreatePacket(ByteBuffer readBuffer, CryptContext cryptContext = null);

        PacketId GetPacketId(Packet packet);
    }
}
