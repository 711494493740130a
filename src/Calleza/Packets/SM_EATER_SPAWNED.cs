using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// Eaters that came into the world at a frame: a player's fish joining or respawning, or the
    /// eaters already swimming when the player joins.
    /// </summary>
    public class SM_EATER_SPAWNED : Packet
    {
        public int frame;
        public EaterData[] eaters;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            frame = protocol.ReadInt(buffer);
            eaters = new EaterData[buffer.getShort()];
            for (int i = 0; i < eaters.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                eaters[i] = (EaterData)pf.CreatePacket(buffer, null);
                buffer.position(start + len);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, frame);
            protocol.WriteShort(buffer, eaters.Length);
            for (int i = 0; i < eaters.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                eaters[i].SetPacketId(pf.GetPacketId(eaters[i]));
                eaters[i].WritePacketBody(protocol, buffer, pf);
            }
        }
    }
}
