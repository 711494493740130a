/*
 * Reports the end of a death match at a frame: per-player result entries, then the coin reward,
 * the fish bowl slot, video and experience figures, bot tier, flags and an average place. The
 * result list is a short count of length-prefixed DeathMatchEndEntry packets, and the scalar
 * fields follow it in a fixed order that both methods must keep.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_DEATH_MATCH_END : Packet
    {
        public int frameId;
        /// <summary>
        /// One entry per player, in final ranking order.
        /// </summary>
        public DeathMatchEndEntry[] result;
        /// <summary>
        /// Declared as a short, so a coin reward above 32767 cannot be carried.
        /// </summary>
        public short coinReward;
        /// <summary>
        /// -1 when no fish bowl was rewarded.
        /// </summary>
        public sbyte rewardedFishBlowSlot;
        public int videoWatchedCount;
        /// <summary>
        /// The four experience parts travel as separate floats; nothing here sums them.
        /// </summary>
        public float evoExp;
        public float foodExp;
        public float killsExp;
        public float killStreaksExp;
        public sbyte botTier;
        public bool disposable;
        public int pointer;
        public float placeAvg;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            frameId = protocol.ReadInt(buffer);
            result = new DeathMatchEndEntry[buffer.getShort()];
            for (int i = 0; i < result.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                result[i] = (DeathMatchEndEntry)pf.CreatePacket(buffer, null);
                // Resyncing to the declared length keeps coinReward and every later scalar
                // aligned.
                buffer.position(start + len);
            }
            coinReward = protocol.ReadShort(buffer);
            rewardedFishBlowSlot = protocol.ReadSByte(buffer);
            videoWatchedCount = protocol.ReadInt(buffer);
            evoExp = protocol.ReadFloat(buffer);
            foodExp = protocol.ReadFloat(buffer);
            killsExp = protocol.ReadFloat(buffer);
            killStreaksExp = protocol.ReadFloat(buffer);
            botTier = protocol.ReadSByte(buffer);
            disposable = protocol.ReadBool(buffer);
            pointer = protocol.ReadInt(buffer);
            placeAvg = protocol.ReadFloat(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, frameId);
            protocol.WriteShort(buffer, result.Length);
            for (int i = 0; i < result.Length; i++)
            {
                // Each entry's length slot is written as 0 before its id is set and its body
                // written; result must be non-null, and an empty array writes only a zero count.
                protocol.WriteShort(buffer, 0);
                result[i].SetPacketId(pf.GetPacketId(result[i]));
                result[i].WritePacketBody(protocol, buffer, pf);
            }
            protocol.WriteShort(buffer, coinReward);
            protocol.WriteSByte(buffer, rewardedFishBlowSlot);
            protocol.WriteInt(buffer, videoWatchedCount);
            protocol.WriteFloat(buffer, evoExp);
            protocol.WriteFloat(buffer, foodExp);
            protocol.WriteFloat(buffer, killsExp);
            protocol.WriteFloat(buffer, killStreaksExp);
            protocol.WriteSByte(buffer, botTier);
            protocol.WriteBool(buffer, disposable);
            protocol.WriteInt(buffer, pointer);
            protocol.WriteFloat(buffer, placeAvg);
        }
    }
}
