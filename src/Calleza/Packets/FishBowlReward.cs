/*
 * Pairs a FishBowlRewardType with a cap, max, which is sent as a short and so reaches at most
 * 32767.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    public class FishBowlReward : Packet
    {
        public FishBowlRewardType type;
        public short max;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            type = (FishBowlRewardType)protocol.ReadEnum(buffer, typeof(FishBowlRewardType));
            max = protocol.ReadShort(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // The type goes first as one byte, then max. ReadPacketData expects exactly this
            // order, and the enum must fit in a byte to be written here.
            protocol.WriteByte(buffer, (byte)type);
            protocol.WriteShort(buffer, max);
        }
    }
}
