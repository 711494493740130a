/*
 * Describes one fishbowl reward as a FishBowlRewardType plus two ints, value and extraValue, kept
 * in that order on the wire.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    public class FishBowlOpenReward : Packet
    {
        public FishBowlRewardType type;
        public int value;
        /// <summary>
        /// A fish id for fish rewards, an item template id for items.
        /// </summary>
        public int extraValue;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            type = (FishBowlRewardType)protocol.ReadEnum(buffer, typeof(FishBowlRewardType));
            value = protocol.ReadInt(buffer);
            extraValue = protocol.ReadInt(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // The enum goes out as one byte while ReadPacketData uses ReadEnum, so
            // FishBowlRewardType values must fit in a byte to survive the round trip.
            protocol.WriteByte(buffer, (byte)type);
            protocol.WriteInt(buffer, value);
            protocol.WriteInt(buffer, extraValue);
        }
    }
}
