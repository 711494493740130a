/*
 * Sends one point. NetVector2 reads and writes its own coordinates, so the packet's layout is
 * whatever NetVector2 defines, followed by MSPacket's data.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// The world point the player steers the fish toward.
    /// </summary>
    public class CM_MOVE_TOWARD_POINT : MSPacket
    {
        public NetVector2 point;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // Read returns a new value built from the buffer; it does not fill in the existing
            // field.
            point = NetVector2.Read(protocol, buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            point.Write(protocol, buffer);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
