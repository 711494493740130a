/*
 * Announces a player in the world with an id, a name, fish and skin choices, and a bot flag. The
 * five fields go out and come back in the same order, with fish and skin as one signed byte each,
 * so both methods must change together.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_PLAYER_JOINED_WORLD : Packet
    {
        public long playerId;
        public string name;
        public sbyte fishId;
        public sbyte skinId;
        public bool isBot;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            playerId = protocol.ReadLong(buffer);
            name = protocol.ReadString(buffer);
            fishId = protocol.ReadSByte(buffer);
            skinId = protocol.ReadSByte(buffer);
            isBot = protocol.ReadBool(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, playerId);
            protocol.WriteString(buffer, name);
            protocol.WriteSByte(buffer, fishId);
            protocol.WriteSByte(buffer, skinId);
            protocol.WriteBool(buffer, isBot);
        }
    }
}
