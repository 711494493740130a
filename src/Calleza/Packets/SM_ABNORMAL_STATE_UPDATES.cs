/*
 * Carries a frame number and a list of eater abnormal-state records. It is read and written as the
 * frame int, then a short count, then each record as a length-prefixed nested packet that the
 * packet factory builds.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// The eaters whose abnormal states changed at a frame, each with its whole new set.
    /// </summary>
    public class SM_ABNORMAL_STATE_UPDATES : Packet
    {
        public int frame;
        public EaterAbnormalStateData[] updates;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            frame = protocol.ReadInt(buffer);
            updates = new EaterAbnormalStateData[buffer.getShort()];
            for (int i = 0; i < updates.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                updates[i] = (EaterAbnormalStateData)pf.CreatePacket(buffer, null);
                // Jumping to start plus the declared length keeps the cursor on the next record's
                // length slot, whatever the nested reader itself consumed.
                buffer.position(start + len);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, frame);
            protocol.WriteShort(buffer, updates.Length);
            for (int i = 0; i < updates.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                updates[i].SetPacketId(pf.GetPacketId(updates[i]));
                updates[i].WritePacketBody(protocol, buffer, pf);
            }
        }
    }
}
