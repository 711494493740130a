/*
 * Describes one fish bowl slot: its id, a state enum, seconds until the state changes, the bowl
 * item as a length-prefixed FishBowlTemplate, and two video flags. Read and write handle these
 * fields in the same order.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    public class SM_FISHBOWL_SLOT : Packet
    {
        public sbyte slotId;
        public FishBowlSlotState state;
        public int stateChangeTimeLeftSec;
        public FishBowlTemplate item;
        public bool mayOpenByVideo;
        public bool maySpeedUpByVideo;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            slotId = protocol.ReadSByte(buffer);
            // The state is written as a single byte, so FishBowlSlotState values must fit in a
            // byte.
            state = (FishBowlSlotState)protocol.ReadEnum(buffer, typeof(FishBowlSlotState));
            stateChangeTimeLeftSec = protocol.ReadInt(buffer);
            int itemLen = protocol.ReadShort(buffer);
            int itemStart = buffer.Position;
            item = (FishBowlTemplate)pf.CreatePacket(buffer, null);
            // The jump to itemStart plus itemLen places the two video flags right after the
            // declared item length.
            buffer.position(itemStart + itemLen);
            mayOpenByVideo = protocol.ReadBool(buffer);
            maySpeedUpByVideo = protocol.ReadBool(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, slotId);
            protocol.WriteByte(buffer, (byte)state);
            protocol.WriteInt(buffer, stateChangeTimeLeftSec);
            protocol.WriteShort(buffer, 0);
            // item must be non-null when writing, since its id is set and its body written without
            // a check.
            item.SetPacketId(pf.GetPacketId(item));
            item.WritePacketBody(protocol, buffer, pf);
            protocol.WriteBool(buffer, mayOpenByVideo);
            protocol.WriteBool(buffer, maySpeedUpByVideo);
        }
    }
}
