/*
 * Lists purchased skins as a short count followed by SM_BOUGHT_SKIN entries, each framed by a
 * short length prefix, created through the packet factory and cast back to SM_BOUGHT_SKIN.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_BOUGHT_SKINS : Packet
    {
        public SM_BOUGHT_SKIN[] skins;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            skins = new SM_BOUGHT_SKIN[buffer.getShort()];
            for (int i = 0; i < skins.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                skins[i] = (SM_BOUGHT_SKIN)pf.CreatePacket(buffer, null);
                buffer.position(start + len);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, skins.Length);
            for (int i = 0; i < skins.Length; i++)
            {
                // A zero goes in each length slot; the element then gets the id the factory
                // assigns to its type before its body is written, and skins must be non-null here.
                protocol.WriteShort(buffer, 0);
                skins[i].SetPacketId(pf.GetPacketId(skins[i]));
                skins[i].WritePacketBody(protocol, buffer, pf);
            }
        }
    }
}
