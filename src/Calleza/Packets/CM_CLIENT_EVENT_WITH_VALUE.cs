/*
 * Reports an AnalyticEvent and a string value to the game server: the event goes out as one byte,
 * then the value, then MSPacket's data.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    public class CM_CLIENT_EVENT_WITH_VALUE : MSPacket
    {
        public AnalyticEvent type;
        public string value;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            type = (AnalyticEvent)protocol.ReadEnum(buffer, typeof(AnalyticEvent));
            value = protocol.ReadString(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // The byte cast holds values up to 255; INVITE_FRIEND_THROUGH_FB, for example, goes
            // out as 7.
            protocol.WriteByte(buffer, (byte)type);
            protocol.WriteString(buffer, value);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
