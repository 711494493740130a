using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// The direction the player steers the fish in, a unit vector; zero stops the fish.
    /// </summary>
    public class CM_UPDATE_DIRECTION : MSPacket
    {
        public NetVector2 direction;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            direction = NetVector2.Read(protocol, buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            direction.Write(protocol, buffer);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
