/*
 * Result of opening a fishbowl slot: slot id, template id and a FishBowlOpenResult byte, followed
 * by a short-counted list of FishBowlOpenReward packets, each behind a short length slot.
 */
using Calleza.Enums;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_OPEN_FISHBOWL_SLOT : Packet
    {
        public sbyte slotId;
        public short fishbowlTemplateId;

        public FishBowlOpenResult result;
        public FishBowlOpenReward[] rewards;

        public SM_OPEN_FISHBOWL_SLOT()
        {
        }

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            slotId = protocol.ReadSByte(buffer);
            fishbowlTemplateId = protocol.ReadShort(buffer);
            result = (FishBowlOpenResult)protocol.ReadEnum(buffer, typeof(FishBowlOpenResult));

            // Each reward is built by the factory, and the buffer then moves to pos + len, so len
            // 6 with the body starting at 50 leaves it at 56; zero rewards gives an empty array.
            rewards = new FishBowlOpenReward[(int)(buffer.getShort())];
            for (int i = 0; i < rewards.Length; ++i)
            {
                short len = protocol.ReadShort(buffer);
                int pos = buffer.Position;
                rewards[i] = (FishBowlOpenReward)pf.CreatePacket(buffer, null);
                buffer.position(pos + len);
            }
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, slotId);
            protocol.WriteShort(buffer, fishbowlTemplateId);
            protocol.WriteByte(buffer, (byte)result);

            // rewards must be non-null; send an empty array for no rewards.
            protocol.WriteShort(buffer, rewards.Length);
            for (int i = 0; i < rewards.Length; ++i)
            {
                protocol.WriteShort(buffer, (short)0);
                rewards[i].SetPacketId(pf.GetPacketId(rewards[i]));
                rewards[i].WritePacketBody(protocol, buffer, pf);
            }
        }
    }
}
