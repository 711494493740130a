/*
 * Carries one eater's abnormal states through the protocol: the eater id as a long, a short count,
 * then one byte per state. Reading rebuilds the array from that count, so read and write must keep
 * the same field order.
 */
using System;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    /// <summary>
    /// The full set of abnormal states one eater is in after a frame; a state missing from the set
    /// has ended.
    /// </summary>
    public class EaterAbnormalStateData : Packet
    {
        public long eaterId;
        public AbnormalStateType[] state;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            eaterId = protocol.ReadLong(buffer);
            short stateElementCount = buffer.getShort();
            // A count of zero gives an empty array, meaning every earlier state has ended.
            state = new AbnormalStateType[stateElementCount];
            for (int i = 0; i < state.Length; i++)
            {
                state[i] = (AbnormalStateType)protocol.ReadEnum(buffer, typeof(AbnormalStateType));
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, eaterId);
            protocol.WriteShort(buffer, state.Length);
            for (int i = 0; i < state.Length; i++)
            {
                // Each state is cast to one byte, which ReadEnum turns back into an
                // AbnormalStateType when read.
                protocol.WriteByte(buffer, (byte)state[i]);
            }
        }
    }
}
