using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    /// <summary>
    /// A skill cast by an eater at a frame. The area and active-skill subclasses put their own
    /// fields in front of these on the wire.
    /// </summary>
    public class SM_SKILL_CAST : Packet
    {
        public int frame;
        public SkillType skillType;
        public short casterId;
        public float effectTimeInSec;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            frame = protocol.ReadInt(buffer);
            skillType = (SkillType)protocol.ReadEnum(buffer, typeof(SkillType));
            casterId = protocol.ReadShort(buffer);
            effectTimeInSec = protocol.ReadFloat(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, frame);
            protocol.WriteByte(buffer, (byte)skillType);
            protocol.WriteShort(buffer, casterId);
            protocol.WriteFloat(buffer, effectTimeInSec);
        }
    }
}
