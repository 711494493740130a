/*
 * Pairs a daily-task reward result code with a task id; the result enum is read through ReadEnum
 * and written as a single byte, and the task id int follows it.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    public class SM_DAILY_TASK_REWARD : Packet
    {
        public SM.dailyTaskRewardResult result;
        public int taskId;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            result = (SM.dailyTaskRewardResult)protocol.ReadEnum(buffer, typeof(SM.dailyTaskRewardResult));
            taskId = protocol.ReadInt(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteByte(buffer, (byte)result);
            protocol.WriteInt(buffer, taskId);
        }
    }
}
