/*
 * Carries one GameState value. It is read through ReadEnum with the enum type and written as a
 * single byte through a cast, so each GameState value must fit in one byte to round-trip.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    public class SM_GAME_STATE : Packet
    {
        public GameState gameState;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            gameState = (GameState)protocol.ReadEnum(buffer, typeof(GameState));
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteByte(buffer, (byte)gameState);
        }
    }
}
