/*
 * Names the daily task whose reward is claimed: taskId goes out as an int, then period, both ahead
 * of MSPacket's data.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    public class CM_CLAIM_DAILY_TASK_REWARD : MSPacket
    {
        public int taskId;
        /// <summary>
        /// Written as one byte (DAILY 0, NONE 1, WEEKLY 2) and read back through ReadEnum; NONE is
        /// the period used for quests.
        /// </summary>
        public DailyTaskPeriod period;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            taskId = protocol.ReadInt(buffer);
            period = (DailyTaskPeriod)protocol.ReadEnum(buffer, typeof(DailyTaskPeriod));
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, taskId);
            protocol.WriteByte(buffer, (byte)period);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
