/*
 * Carries a list of achievement rewards, each nested as a complete packet with a short length
 * prefix. On read the packet factory builds each reward from the buffer. On write each reward gets
 * its packet id from the factory and writes its own body.
 */
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;
using Calleza.Enums;

namespace Calleza.Packets
{
    public class SM_ACHIEVEMENT_REWARD : MSPacket
    {
        public AchievementReward[] rewards;


        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            rewards = new AchievementReward[buffer.getShort()];
            for (int i = 0; i < this.rewards.Length; i++)
            {
                // Each entry starts with a short body length. After the factory parses the nested
                // packet, the position is set to the start plus that length, so the next entry
                // begins at a fixed offset whatever the nested read consumed.
                int body_length = protocol.ReadShort(buffer); // body length
                int oldPosition = buffer.Position;
                rewards[i] = (AchievementReward)pf.CreatePacket(buffer, null);
                buffer.position(oldPosition + body_length);
            }
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {

            protocol.WriteShort(buffer, rewards.Length);
            for (int i = 0; i < rewards.Length; i++)
            {
				// The short length prefix ahead of each reward is written here as zero.
				protocol.WriteShort(buffer, 0);
                // The nested packet's id is looked up from the factory and set on it before its
                // body is written.
                rewards[i].SetPacketId(pf.GetPacketId(rewards[i]));
                rewards[i].WritePacketBody(protocol, buffer, pf);
            }

            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
