using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// A player's fish evolved at a frame: every piece of the owner takes the new evolution.
    /// </summary>
    public class SM_EATER_EVOLVED : Packet
    {
        public int frame;
        public long ownerId;
        public sbyte evolution;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            frame = protocol.ReadInt(buffer);
            ownerId = protocol.ReadLong(buffer);
            evolution = protocol.ReadSByte(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, frame);
            protocol.WriteLong(buffer, ownerId);
            protocol.WriteSByte(buffer, evolution);
        }
    }
}
