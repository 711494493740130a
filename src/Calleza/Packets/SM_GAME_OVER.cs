/*
 * Moves one frame number as a single int. The reader and writer both handle only that field, so
 * the payload is exactly one int.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// The match ended at a frame. Superseded by SM_DEATH_MATCH_END.
    /// </summary>
    public class SM_GAME_OVER : Packet
    {
        public int frame;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            frame = protocol.ReadInt(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, frame);
        }
    }
}
