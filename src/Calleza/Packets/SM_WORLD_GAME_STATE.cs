/*
 * Carries the match's game state, a start frame, an end frame and the game type, as two one-byte
 * enums around two ints.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    public class SM_WORLD_GAME_STATE : Packet
    {
        public WorldGameState state;
        public int startFrame;
        public int endFrame;
        public GameType gameType;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // The read order must match the write order below: state byte, startFrame, endFrame,
            // then gameType byte.
            state = (WorldGameState)protocol.ReadEnum(buffer, typeof(WorldGameState));
            startFrame = protocol.ReadInt(buffer);
            endFrame = protocol.ReadInt(buffer);
            gameType = (GameType)protocol.ReadEnum(buffer, typeof(GameType));
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // Enum values are cut to one byte by the unchecked cast, so they must lie within 0 to
            // 255.
            protocol.WriteByte(buffer, (byte)state);
            protocol.WriteInt(buffer, startFrame);
            protocol.WriteInt(buffer, endFrame);
            protocol.WriteByte(buffer, (byte)gameType);
        }
    }
}
