/*
 * Describes the daily reward calendar: the claimable day, the count of login days, a list of
 * reward templates, and start and end date strings. Fields go on the wire in declaration order,
 * with the reward list as a short count followed by length-prefixed FishBowlTemplate packets from
 * the factory.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_DAILY_REWARD_INFO : Packet
    {
        /// <summary>
        /// -1 when nothing can be claimed.
        /// </summary>
        public sbyte mayClaimDay;
        public sbyte loginDays;
        public FishBowlTemplate[] rewards;
        public string startDate;
        public string endDate;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            mayClaimDay = protocol.ReadSByte(buffer);
            loginDays = protocol.ReadSByte(buffer);
            rewards = new FishBowlTemplate[buffer.getShort()];
            for (int i = 0; i < rewards.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                rewards[i] = (FishBowlTemplate)pf.CreatePacket(buffer, null);
                // Resyncing to start plus length matters here, because the two date strings are
                // read straight after the last template.
                buffer.position(start + len);
            }
            startDate = protocol.ReadString(buffer);
            endDate = protocol.ReadString(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, mayClaimDay);
            protocol.WriteSByte(buffer, loginDays);
            protocol.WriteShort(buffer, rewards.Length);
            for (int i = 0; i < rewards.Length; i++)
            {
                // Each template's length slot is written as 0, then its id is set from the factory
                // and its body written; rewards must be non-null.
                protocol.WriteShort(buffer, 0);
                rewards[i].SetPacketId(pf.GetPacketId(rewards[i]));
                rewards[i].WritePacketBody(protocol, buffer, pf);
            }
            protocol.WriteString(buffer, startDate);
            protocol.WriteString(buffer, endDate);
        }
    }
}
