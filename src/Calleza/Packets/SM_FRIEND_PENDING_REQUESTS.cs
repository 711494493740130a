/*
 * Moves a list of FriendDataBasePD records: a short count, then each record behind its own short
 * length prefix. Reading sizes the array from the count and seeks to each record's declared end.
 * Writing repeats the same layout for every element.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_FRIEND_PENDING_REQUESTS : Packet
    {
        public FriendDataBasePD[] pendingRequests;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // A count of zero gives an empty array, and no records are read.
            pendingRequests = new FriendDataBasePD[buffer.getShort()];
            for (int i = 0; i < pendingRequests.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                pendingRequests[i] = (FriendDataBasePD)pf.CreatePacket(buffer, null);
                // Seeking to start plus len keeps the next record's prefix aligned, even if the
                // nested parse stopped early.
                buffer.position(start + len);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, pendingRequests.Length);
            for (int i = 0; i < pendingRequests.Length; i++)
            {
                // Every element is dereferenced here, so the array must hold no nulls when
                // writing.
                protocol.WriteShort(buffer, 0);
                pendingRequests[i].SetPacketId(pf.GetPacketId(pendingRequests[i]));
                pendingRequests[i].WritePacketBody(protocol, buffer, pf);
            }
        }
    }
}
