/*
 * Ships a list of fish bowl templates as a short count, then each FishBowlTemplate as a
 * length-prefixed nested packet that the factory creates and that is cast back to the template
 * type.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_FISHBOWL_TEMPLATES : Packet
    {
        public FishBowlTemplate[] templates;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            templates = new FishBowlTemplate[buffer.getShort()];
            for (int i = 0; i < templates.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                templates[i] = (FishBowlTemplate)pf.CreatePacket(buffer, null);
                buffer.position(start + len);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, templates.Length);
            for (int i = 0; i < templates.Length; i++)
            {
                // A zero fills each length slot; templates must be non-null, and each element is
                // stamped with the factory's id for its type before its body is written.
                protocol.WriteShort(buffer, 0);
                templates[i].SetPacketId(pf.GetPacketId(templates[i]));
                templates[i].WritePacketBody(protocol, buffer, pf);
            }
        }
    }
}
