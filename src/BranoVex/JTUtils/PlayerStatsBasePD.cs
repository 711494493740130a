/*
 * A packet holding a player's game count and registration time; ReadPacketData reads an int then a
 * long, and WritePacketData writes them in that same order, which the other side must match.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace BranoVex.JTUtils
{
    public class PlayerStatsBasePD : Packet
    {
        public int gamesPlayed;
        /// <summary>
        /// Milliseconds since 1970 (UTC).
        /// </summary>
        public long registrationDate;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            gamesPlayed = protocol.ReadInt(buffer);
            registrationDate = protocol.ReadLong(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, gamesPlayed);
            protocol.WriteLong(buffer, registrationDate);
        }
    }
}
