/*
 * Adds a radius to the skill-cast packet: the radius float comes first on the wire and the base
 * cast fields follow it, in the same order on read and write.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_AREA_SKILL_CAST : SM_SKILL_CAST
    {
        public float radius;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            radius = protocol.ReadFloat(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteFloat(buffer, radius);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
