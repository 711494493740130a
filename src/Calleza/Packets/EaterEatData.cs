using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    /// <summary>
    /// One eater eating or biting another during a frame. On EAT the eaten eater leaves the world;
    /// when it was one piece of a split fish, newPrimaryEaterId names the owner's piece that takes
    /// over, and -1 means the owner has no piece left. On BITE the bitten eater only shrinks.
    /// </summary>
    public class EaterEatData : Packet
    {
        public long eaterId;
        public long eatenId;
        public long newPrimaryEaterId;
        public EaterEatType type;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            eaterId = protocol.ReadLong(buffer);
            eatenId = protocol.ReadLong(buffer);
            newPrimaryEaterId = protocol.ReadLong(buffer);
            type = (EaterEatType)protocol.ReadEnum(buffer, typeof(EaterEatType));
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, eaterId);
            protocol.WriteLong(buffer, eatenId);
            protocol.WriteLong(buffer, newPrimaryEaterId);
            protocol.WriteByte(buffer, (byte)type);
        }
    }
}
