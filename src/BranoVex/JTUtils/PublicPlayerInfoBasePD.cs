/*
 * A packet naming a player: ReadPacketData reads the id as a long and then the name as a string,
 * and WritePacketData writes them in that order, so both sides must keep it.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace BranoVex.JTUtils
{
    public class PublicPlayerInfoBasePD : Packet
    {
        public long uniqueId;
        public string displayName;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            uniqueId = protocol.ReadLong(buffer);
            displayName = protocol.ReadString(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, uniqueId);
            protocol.WriteString(buffer, displayName);
        }
    }
}
