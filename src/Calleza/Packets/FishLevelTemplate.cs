/*
 * One level step of a fish: an int experience cost, a BonusType and a float modifier, serialized
 * in that order, with the enum sent as a single byte.
 */
using Calleza.Enums;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class FishLevelTemplate : Packet
    {
        public int expCost;
		public BonusType bonus;
		public float bonusMod;

        public FishLevelTemplate()
        {
        }

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            expCost = protocol.ReadInt(buffer);

			// ReadEnum decodes the byte produced by the (byte) cast in WritePacketData, so
			// BonusType values must fit in 0..255.
			bonus = (BonusType)protocol.ReadEnum(buffer, typeof(BonusType));
			bonusMod = protocol.ReadFloat(buffer);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, expCost);

            protocol.WriteByte(buffer, (byte)bonus);
            protocol.WriteFloat(buffer, bonusMod);
        }
    }
}
