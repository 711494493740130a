/*
 * Describes a fish's movement, food and respawn settings, plus an embedded SM_SKILL_INFO packet.
 * The scalars are read and written in one fixed order. The skill is then framed as a nested
 * packet: a short length slot, followed by a body that the packet factory builds on read and the
 * skill writes itself on write.
 */
using BranoVex.Network.Packets;
using BranoVex.Network;
using BranoVex.Network.Buffer;


namespace Calleza.Packets
{
    public class FishData : Packet
    {
        public float speed;
        public float turningSpeed;
        public float splitDistance;
        public short evolutionFoodCost;
        public short maxFoodCount;
        public short respawnFoodCount;
        public sbyte soundFxLvl;
        public short respawnTime;
        public SM_SKILL_INFO skill;
        public FishData()
        {


        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {

            speed = protocol.ReadFloat(buffer);
            turningSpeed = protocol.ReadFloat(buffer);
            splitDistance = protocol.ReadFloat(buffer);
            evolutionFoodCost = protocol.ReadShort(buffer);
            maxFoodCount = protocol.ReadShort(buffer);
            respawnFoodCount = protocol.ReadShort(buffer);
            soundFxLvl = protocol.ReadSByte(buffer);
            respawnTime = protocol.ReadShort(buffer);
            // The reader relies on this length: after CreatePacket it jumps to start + length, so
            // start 30 and length 12 leave the buffer at 42, however many bytes the skill parser
            // consumed.
            int pkDataLen2 = protocol.ReadShort(buffer);
            int pkDataStartPos2 = buffer.Position;
            this.skill = (SM_SKILL_INFO)pf.CreatePacket(buffer, null);
            buffer.position(pkDataStartPos2 + pkDataLen2);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {

            protocol.WriteFloat(buffer, speed);
            protocol.WriteFloat(buffer, turningSpeed);
            protocol.WriteFloat(buffer, splitDistance);
            protocol.WriteShort(buffer, evolutionFoodCost);
            protocol.WriteShort(buffer, maxFoodCount);
            protocol.WriteShort(buffer, respawnFoodCount);
            protocol.WriteSByte(buffer, soundFxLvl);
            protocol.WriteShort(buffer, respawnTime);
            // This short fills the slot that ReadPacketData takes as the skill's length.
            protocol.WriteShort(buffer, (short)0);
            // The factory's id for the skill's type is stamped on it before its body is written; a
            // null skill throws here.
            this.skill.SetPacketId(pf.GetPacketId(this.skill));
            this.skill.WritePacketBody(protocol, buffer, pf);
        }
    }
}
