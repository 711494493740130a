/*
 * Carries one MasterAuthResponse result. Reading goes through ReadEnum with the enum type, while
 * writing casts the value to a byte, so every value of that enum must fit in one byte.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    public class SM_MASTER_AUTH_RESPONSE : Packet
    {
        public MasterAuthResponse authResponse;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            authResponse = (MasterAuthResponse)protocol.ReadEnum(buffer, typeof(MasterAuthResponse));
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteByte(buffer, (byte)authResponse);
        }
    }
}
