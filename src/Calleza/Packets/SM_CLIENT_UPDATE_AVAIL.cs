/*
 * Carries a single int reward and nothing else, read and written through the protocol's int
 * methods; a reward of 0 means there is none.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_CLIENT_UPDATE_AVAIL : Packet
    {
        /// <summary>
        /// Coins granted for updating; 0 when there is none.
        /// </summary>
        public int reward;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            reward = protocol.ReadInt(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, reward);
        }
    }
}
