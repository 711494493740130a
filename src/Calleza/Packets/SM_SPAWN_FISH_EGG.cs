/*
 * Sends a batch of new fish eggs for one frame: the frame number, an egg count, then each
 * FishEggData as a nested packet that the packet factory builds and a length short frames.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// Eggs laid at a frame.
    /// </summary>
    public class SM_SPAWN_FISH_EGG : Packet
    {
        public int frame;
        public FishEggData[] fishEggs;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            frame = protocol.ReadInt(buffer);
            // A count of zero leaves an empty array, and a negative count throws OverflowException
            // at allocation.
            fishEggs = new FishEggData[buffer.getShort()];
            for (int i = 0; i < fishEggs.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                fishEggs[i] = (FishEggData)pf.CreatePacket(buffer, null);
                // Resetting to start plus len keeps the eggs aligned: if len is 18 and start is
                // 50, the next egg's length is read at 68, even if the factory read fewer bytes.
                buffer.position(start + len);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, frame);
            protocol.WriteShort(buffer, fishEggs.Length);
            for (int i = 0; i < fishEggs.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                // The factory's packet id is set on each egg before its body is written, and
                // fishEggs and its elements must be non-null.
                fishEggs[i].SetPacketId(pf.GetPacketId(fishEggs[i]));
                fishEggs[i].WritePacketBody(protocol, buffer, pf);
            }
        }
    }
}
