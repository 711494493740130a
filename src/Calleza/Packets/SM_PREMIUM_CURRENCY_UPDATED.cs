/*
 * Carries a premium currency balance as one long. That long is the whole payload, read and written
 * with no other fields around it.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_PREMIUM_CURRENCY_UPDATED : Packet
    {
        public long premiumCurrency;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            premiumCurrency = protocol.ReadLong(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, premiumCurrency);
        }
    }
}
