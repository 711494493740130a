/*
 * Describes one daily task: its id, type and period enums, progress against a maximum, one
 * FishBowlTemplate reward as a length-prefixed nested packet, and an optional fish id. Read and
 * write walk these fields in the same order.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    public class SM_DAILY_TASK_INFO : Packet
    {
        public int taskId;
        public DailyTaskType type;
        public DailyTaskPeriod period;
        /// <summary>
        /// -1 once the reward is claimed.
        /// </summary>
        public int progress;
        public int maxProgress;
        public FishBowlTemplate reward;
        /// <summary>
        /// -1 when the task is not tied to a fish.
        /// </summary>
        public sbyte fishId;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            taskId = protocol.ReadInt(buffer);
            // As the writer's byte casts show, each enum goes on the wire as one byte, so
            // DailyTaskType and DailyTaskPeriod values must fit in a byte.
            type = (DailyTaskType)protocol.ReadEnum(buffer, typeof(DailyTaskType));
            period = (DailyTaskPeriod)protocol.ReadEnum(buffer, typeof(DailyTaskPeriod));
            progress = protocol.ReadInt(buffer);
            maxProgress = protocol.ReadInt(buffer);
            int rewardLen = protocol.ReadShort(buffer);
            int rewardStart = buffer.Position;
            reward = (FishBowlTemplate)pf.CreatePacket(buffer, null);
            // The cursor moves to the end of the declared reward length, so fishId is read from
            // the right place.
            buffer.position(rewardStart + rewardLen);
            fishId = protocol.ReadSByte(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, taskId);
            protocol.WriteByte(buffer, (byte)type);
            protocol.WriteByte(buffer, (byte)period);
            protocol.WriteInt(buffer, progress);
            protocol.WriteInt(buffer, maxProgress);
            protocol.WriteShort(buffer, 0);
            // reward must be non-null when writing, because its id and body are written
            // unconditionally.
            reward.SetPacketId(pf.GetPacketId(reward));
            reward.WritePacketBody(protocol, buffer, pf);
            protocol.WriteSByte(buffer, fishId);
        }
    }
}
