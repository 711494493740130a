/*
 * Requests a game: gameType goes out as one byte, then three bools in this order: freshWorld,
 * alwaysMove and isJoystick. CM_PLAY_WITH_FRIEND puts its own field ahead of these, so this layout
 * is also the tail of that packet.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    public class CM_PLAY : MSPacket
    {
        public GameType gameType;
        public bool freshWorld;
        public bool alwaysMove;
        public bool isJoystick;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            gameType = (GameType)protocol.ReadEnum(buffer, typeof(GameType));
            freshWorld = protocol.ReadBool(buffer);
            alwaysMove = protocol.ReadBool(buffer);
            isJoystick = protocol.ReadBool(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // The byte cast holds GameType values only up to 255.
            protocol.WriteByte(buffer, (byte)gameType);
            protocol.WriteBool(buffer, freshWorld);
            protocol.WriteBool(buffer, alwaysMove);
            protocol.WriteBool(buffer, isJoystick);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
