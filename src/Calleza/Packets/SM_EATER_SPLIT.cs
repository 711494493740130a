/*
 * Carries two lists for one frame: movement updates for the eaters that remain, and full data for
 * newly created eaters. Each list is a short count followed by length-prefixed nested packets
 * built by the factory. The updates list comes first, so the reader must finish it, including the
 * final position jump, before it reads the new-eater count.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// An eater split at a frame: the pieces that stay (with their new food counts) and the new
    /// pieces that come out of them.
    /// </summary>
    public class SM_EATER_SPLIT : Packet
    {
        public int frame;
        public EaterMovementUpdateData[] updatedEaters;
        public EaterData[] newEaters;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            frame = protocol.ReadInt(buffer);
            updatedEaters = new EaterMovementUpdateData[buffer.getShort()];
            for (int i = 0; i < updatedEaters.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                updatedEaters[i] = (EaterMovementUpdateData)pf.CreatePacket(buffer, null);
                // This jump matters most for the last update, because the new-eater count is read
                // straight after it.
                buffer.position(start + len);
            }
            newEaters = new EaterData[buffer.getShort()];
            for (int i = 0; i < newEaters.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                newEaters[i] = (EaterData)pf.CreatePacket(buffer, null);
                buffer.position(start + len);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, frame);
            protocol.WriteShort(buffer, updatedEaters.Length);
            for (int i = 0; i < updatedEaters.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                updatedEaters[i].SetPacketId(pf.GetPacketId(updatedEaters[i]));
                updatedEaters[i].WritePacketBody(protocol, buffer, pf);
            }
            // Both lists must be non-null when writing; an empty list costs only its count.
            protocol.WriteShort(buffer, newEaters.Length);
            for (int i = 0; i < newEaters.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                newEaters[i].SetPacketId(pf.GetPacketId(newEaters[i]));
                newEaters[i].WritePacketBody(protocol, buffer, pf);
            }
        }
    }
}
