/*
 * Asks for a fishbowl slot to be opened before its timer ends. It sends the slot id as a signed
 * byte, the client's remaining seconds as an int, then two flags, byVideo and byVideoSpeedUp.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_FORCED_OPEN_FISHBOWL_SLOT : MSPacket
    {
        /// <summary>
        /// A signed byte, so ids can only range from -128 to 127.
        /// </summary>
        public sbyte slotId;
        /// <summary>
        /// Seconds the client still counted before the slot unlocks.
        /// </summary>
        public int timeLeftSec;
        /// <summary>
        /// The two flags travel in declared order; swapping them in only one of the two methods
        /// would swap their meaning on the other side.
        /// </summary>
        public bool byVideo;
        public bool byVideoSpeedUp;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            slotId = protocol.ReadSByte(buffer);
            timeLeftSec = protocol.ReadInt(buffer);
            byVideo = protocol.ReadBool(buffer);
            byVideoSpeedUp = protocol.ReadBool(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, slotId);
            protocol.WriteInt(buffer, timeLeftSec);
            protocol.WriteBool(buffer, byVideo);
            protocol.WriteBool(buffer, byVideoSpeedUp);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
