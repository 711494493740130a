/*
 * Carries a header of ints and signed bytes, followed by a list of LeaderboardEntryPD rows. The
 * rows are counted by a short, and each sits behind its own short length prefix. The reader uses
 * that prefix to land exactly at the end of each row.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// The answer to CM_LEADERBOARD_REQUEST: which board it is, the player's own place and points
    /// on it, the seconds until the board resets (0 when it does not reset) and its rows.
    /// </summary>
    public class SM_LEADERBOARD : Packet
    {
        public int currentPlayerPosition;
        public int currentPlayerPoints;
        /// <summary>
        /// groupId and rankingType each take one signed byte on the wire, unlike the int fields
        /// around them.
        /// </summary>
        public sbyte groupId;
        public sbyte rankingType;
        public int leaderboardId;
        public int resetTimeLeftSec;
        public LeaderboardEntryPD[] entries;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            currentPlayerPosition = protocol.ReadInt(buffer);
            currentPlayerPoints = protocol.ReadInt(buffer);
            groupId = protocol.ReadSByte(buffer);
            rankingType = protocol.ReadSByte(buffer);
            leaderboardId = protocol.ReadInt(buffer);
            resetTimeLeftSec = protocol.ReadInt(buffer);
            // The count is read as a short. Zero gives an empty array and no rows.
            entries = new LeaderboardEntryPD[buffer.getShort()];
            for (int i = 0; i < entries.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                // The end offset is fixed before the nested parse moves the position. For example,
                // at position 40 with len 12, reading resumes at 52 however many bytes the entry
                // consumed.
                int end = buffer.Position + len;
                entries[i] = (LeaderboardEntryPD)pf.CreatePacket(buffer, null);
                buffer.position(end);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, currentPlayerPosition);
            protocol.WriteInt(buffer, currentPlayerPoints);
            protocol.WriteSByte(buffer, groupId);
            protocol.WriteSByte(buffer, rankingType);
            protocol.WriteInt(buffer, leaderboardId);
            protocol.WriteInt(buffer, resetTimeLeftSec);
            protocol.WriteShort(buffer, entries.Length);
            for (int i = 0; i < entries.Length; i++)
            {
                // A short goes into the slot the reader treats as this row's length, ahead of the
                // row's id stamp and body.
                protocol.WriteShort(buffer, 0);
                entries[i].SetPacketId(pf.GetPacketId(entries[i]));
                entries[i].WritePacketBody(protocol, buffer, pf);
            }
        }
    }
}
