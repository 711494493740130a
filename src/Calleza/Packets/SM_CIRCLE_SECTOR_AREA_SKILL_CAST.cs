/*
 * Describes a sector-shaped area cast: radius, heading and sector-angle floats precede the base
 * skill-cast fields, and reader and writer keep that exact order.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_CIRCLE_SECTOR_AREA_SKILL_CAST : SM_SKILL_CAST
    {
        public float radius;
        public float heading;
        /// <summary>
        /// Sector angle in degrees.
        /// </summary>
        public float angDeg;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // The three floats are positional on the wire, so swapping any two in only one of the
            // methods would hand every value to the wrong field on the other side.
            radius = protocol.ReadFloat(buffer);
            heading = protocol.ReadFloat(buffer);
            angDeg = protocol.ReadFloat(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteFloat(buffer, radius);
            protocol.WriteFloat(buffer, heading);
            protocol.WriteFloat(buffer, angDeg);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
