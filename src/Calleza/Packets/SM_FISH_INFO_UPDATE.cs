/*
 * Innermost layer of the fish-info chain: fish id, skin id, exp, level and tournament cooldown
 * timestamp, read and written in one order with no base call, so in SM_FISH_INFO these are the
 * final fields.
 */
using Calleza.Enums;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_FISH_INFO_UPDATE : Packet
    {
        public sbyte fishId;
        public sbyte skinId;
        public int exp;
        public sbyte fishLvl;
        public long tournamentCooldownTimestamp;

        public SM_FISH_INFO_UPDATE()
        {
        }

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            fishId = protocol.ReadSByte(buffer);
            skinId = protocol.ReadSByte(buffer);
            exp = protocol.ReadInt(buffer);
            // fishLvl is an sbyte, so levels are limited to 127 on the wire.
            fishLvl = protocol.ReadSByte(buffer);
            tournamentCooldownTimestamp = protocol.ReadLong(buffer);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, fishId);
            protocol.WriteSByte(buffer, skinId);
            protocol.WriteInt(buffer, exp);
            protocol.WriteSByte(buffer, fishLvl);
            protocol.WriteLong(buffer, tournamentCooldownTimestamp);
        }
    }
}
