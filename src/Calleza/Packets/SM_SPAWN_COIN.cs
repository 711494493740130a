/*
 * Sends a batch of new coins for one frame: the frame number, a coin count, then each CoinData as
 * a nested packet that the packet factory builds and a length short frames.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// Coins that appeared at a frame.
    /// </summary>
    public class SM_SPAWN_COIN : Packet
    {
        public int frame;
        public CoinData[] coins;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            frame = protocol.ReadInt(buffer);
            coins = new CoinData[buffer.getShort()];
            for (int i = 0; i < coins.Length; i++)
            {
                // Each coin is preceded by its length. After the factory reads the coin, the
                // position jumps to start plus len, so with len 14 at position 30 the next coin is
                // read from 44, whatever the factory consumed.
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                coins[i] = (CoinData)pf.CreatePacket(buffer, null);
                buffer.position(start + len);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, frame);
            // coins and every element must be non-null here, and the count must fit the short the
            // reader takes back.
            protocol.WriteShort(buffer, coins.Length);
            for (int i = 0; i < coins.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                coins[i].SetPacketId(pf.GetPacketId(coins[i]));
                coins[i].WritePacketBody(protocol, buffer, pf);
            }
        }
    }
}
