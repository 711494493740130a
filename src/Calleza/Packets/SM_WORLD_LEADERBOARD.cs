/*
 * Sends the current player's leaderboard position and points, then a list of top entries. The
 * packet factory builds each entry as a nested packet behind a length short.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_WORLD_LEADERBOARD : Packet
    {
        /// <summary>
        /// Both values are shorts on the wire, so position and points must lie between -32768 and
        /// 32767.
        /// </summary>
        public short currentPlayerPosition;
        public short currentPlayerPoints;
        public WorldLeaderboardEntry[] topPlayers;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            currentPlayerPosition = protocol.ReadShort(buffer);
            currentPlayerPoints = protocol.ReadShort(buffer);
            // A zero count gives an empty top list, and a negative one throws OverflowException at
            // allocation.
            topPlayers = new WorldLeaderboardEntry[buffer.getShort()];
            for (int i = 0; i < topPlayers.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                topPlayers[i] = (WorldLeaderboardEntry)pf.CreatePacket(buffer, null);
                // Each entry ends at start plus its length short, so entries stay aligned even if
                // the factory reads fewer bytes than were declared.
                buffer.position(start + len);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, currentPlayerPosition);
            protocol.WriteShort(buffer, currentPlayerPoints);
            // topPlayers must be non-null when writing, and its length must fit the short the
            // reader takes back.
            protocol.WriteShort(buffer, topPlayers.Length);
            for (int i = 0; i < topPlayers.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                topPlayers[i].SetPacketId(pf.GetPacketId(topPlayers[i]));
                topPlayers[i].WritePacketBody(protocol, buffer, pf);
            }
        }
    }
}
