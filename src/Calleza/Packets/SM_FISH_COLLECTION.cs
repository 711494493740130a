/*
 * Server list of SM_FISH_INFO entries: a short count, then, for each fish, a short length slot and
 * a nested packet built by the factory.
 */
using BranoVex.Network.Packets;
using BranoVex.Network;
using BranoVex.Network.Buffer;


namespace Calleza.Packets
{
    public class SM_FISH_COLLECTION : Packet
    {
        public SM_FISH_INFO[] fishes;

        public SM_FISH_COLLECTION()
        {
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // Zero fishes gives an empty array. After CreatePacket the reader moves to start +
            // length, so any unread bytes inside an entry are skipped, and an entry of another
            // type fails the cast.
            fishes = new SM_FISH_INFO[(int)(buffer.getShort())];
            for (int i = 0; i < fishes.Length; ++i)
            {
                int pkDataLen = protocol.ReadShort(buffer);
                int pkDataStartPos = buffer.Position;
                this.fishes[i] = (SM_FISH_INFO)pf.CreatePacket(buffer, null);
                buffer.position(pkDataStartPos + pkDataLen);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, this.fishes.Length);
            for (int i = 0; i < this.fishes.Length; ++i)
            {
                // The length slot that the reader uses to find the next entry.
                protocol.WriteShort(buffer, (short)0);
                this.fishes[i].SetPacketId(pf.GetPacketId(this.fishes[i]));
                this.fishes[i].WritePacketBody(protocol, buffer, pf);
            }
        }
    }
}
