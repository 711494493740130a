/*
 * Describes one skill at one level, including up to two typed stat slots, and moves it to and from
 * the wire in a fixed field order. ReadPacketData and WritePacketData must list the fields in the
 * same order with matching widths. GetStatValue lets callers look a stat up by its type instead of
 * by its slot.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    public class SM_SKILL_INFO : Packet
    {
        /// <summary>
        /// Sent as a single signed byte, so ids and levels must stay within -128 to 127.
        /// </summary>
        public sbyte skillId;
        public sbyte skillLvl;
        public string name;
        public string description;
        public SkillType skillType;
        public short foodCost;
        public float foodCostMod;
        public int cooldownMs;
        public SkillStatType statType;
        public float statValue;
        public SkillStatType statType2;
        public float statValue2;

        /// <summary>
        /// The value of the first of the two stats that has this type; 0 when neither has it.
        /// </summary>
        public float GetStatValue(SkillStatType type)
        {
            // The first slot wins: with statType and statType2 both X and values 5 and 7,
            // GetStatValue(X) returns 5, so a second slot with the same type is never returned.
            if (statType == type)
            {
                return statValue;
            }
            if (statType2 == type)
            {
                return statValue2;
            }
            return 0f;
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            skillId = protocol.ReadSByte(buffer);
            skillLvl = protocol.ReadSByte(buffer);
            name = protocol.ReadString(buffer);
            description = protocol.ReadString(buffer);
            // ReadEnum is matched by a single byte on the write side, so the two methods must keep
            // these enums at the same places in the sequence.
            skillType = (SkillType)protocol.ReadEnum(buffer, typeof(SkillType));
            foodCost = protocol.ReadShort(buffer);
            foodCostMod = protocol.ReadFloat(buffer);
            cooldownMs = protocol.ReadInt(buffer);
            statType = (SkillStatType)protocol.ReadEnum(buffer, typeof(SkillStatType));
            statValue = protocol.ReadFloat(buffer);
            statType2 = (SkillStatType)protocol.ReadEnum(buffer, typeof(SkillStatType));
            statValue2 = protocol.ReadFloat(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, skillId);
            protocol.WriteSByte(buffer, skillLvl);
            protocol.WriteString(buffer, name);
            protocol.WriteString(buffer, description);
            // Each enum goes out as one byte through an unchecked cast, so only values 0 to 255
            // fit; a larger value would be cut to its low byte.
            protocol.WriteByte(buffer, (byte)skillType);
            protocol.WriteShort(buffer, foodCost);
            protocol.WriteFloat(buffer, foodCostMod);
            protocol.WriteInt(buffer, cooldownMs);
            protocol.WriteByte(buffer, (byte)statType);
            protocol.WriteFloat(buffer, statValue);
            protocol.WriteByte(buffer, (byte)statType2);
            protocol.WriteFloat(buffer, statValue2);
        }
    }
}
