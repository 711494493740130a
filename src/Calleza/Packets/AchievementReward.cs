/*
 * Holds one achievement reward, an achievement id plus a chip amount, and moves it to and from a
 * buffer through the protocol. The base class's data follows these two fields on both read and
 * write.
 */
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;
using Calleza.Enums;

namespace Calleza.Packets {
    public class AchievementReward : MSPacket
    {
        public AchievementID id;
        public int chipsReward;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            id = (AchievementID)protocol.ReadEnum(buffer, typeof(AchievementID));
            chipsReward = protocol.ReadInt(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // The id is written as a single byte, then the chips as an int, in the same order the
            // read uses.
            protocol.WriteByte(buffer, (byte)id);
            protocol.WriteInt(buffer, chipsReward);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
