/*
 * Carries one solar flare cast: the frame, the caster and the effect length as fixed fields, then
 * the blinded eaters as a count followed by that many longs.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// A solar flare cast at a frame: the caster, how long the glare lasts, and the eaters it
    /// blinds.
    /// </summary>
    public class SM_SOLAR_FLARE : Packet
    {
        public int frame;
        public long casterId;
        public float effectTimeInSec;
        public long[] affectedEaterIds;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            frame = protocol.ReadInt(buffer);
            casterId = protocol.ReadLong(buffer);
            effectTimeInSec = protocol.ReadFloat(buffer);
            // The count is a single short: a negative value makes the array allocation throw
            // OverflowException, and zero gives an empty list with no ids read.
            affectedEaterIds = new long[buffer.getShort()];
            for (int i = 0; i < affectedEaterIds.Length; i++)
            {
                affectedEaterIds[i] = protocol.ReadLong(buffer);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, frame);
            protocol.WriteLong(buffer, casterId);
            protocol.WriteFloat(buffer, effectTimeInSec);
            // affectedEaterIds must not be null when writing, so pass an empty array for no
            // targets. It must also hold no more than 32767 ids, because the reader takes the
            // count back from a short.
            protocol.WriteShort(buffer, affectedEaterIds.Length);
            for (int i = 0; i < affectedEaterIds.Length; i++)
            {
                protocol.WriteLong(buffer, affectedEaterIds[i]);
            }
        }
    }
}
