/*
 * Carries the achievements the client has finished. On the wire this is a short count, then one
 * entry per achievement in array order, then the base class's data.
 */
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;
using Calleza.Enums;

namespace Calleza.Packets {
    public class CM_ACHIEVEMENT_DONE : MSPacket
    {
        public AchievementID[] achievements;


        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // The array is sized from the count read here, so a count of zero gives an empty array
            // and the loop reads nothing.
            achievements = new AchievementID[buffer.getShort()];
            for (int i = 0; i < achievements.Length; i++)
            {
                achievements[i] = (AchievementID)protocol.ReadEnum(buffer, typeof(AchievementID));
            }
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // Writing mirrors reading: the count goes first, then each id as one byte.
            protocol.WriteShort(buffer, achievements.Length);
            for (int i = 0; i < achievements.Length; i++)
            {
                protocol.WriteByte(buffer, (byte)achievements[i]);
            }
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
