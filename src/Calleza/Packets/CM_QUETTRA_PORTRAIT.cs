/*
 * Carries a nested PlayerPortrait packet, preceded by a short length, and followed by MSPacket's
 * data.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_QUETTRA_PORTRAIT : MSPacket
    {
        public PlayerPortrait portrait;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            int portraitLen = protocol.ReadShort(buffer);
            // Reading records where the portrait starts and afterwards moves to start plus length,
            // so the reads after it begin there however many bytes CreatePacket consumed.
            int portraitStart = buffer.Position;
            portrait = (PlayerPortrait)pf.CreatePacket(buffer, null);
            buffer.position(portraitStart + portraitLen);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, 0);
            // Before its body is written, the portrait is given the id that the factory holds for
            // it.
            portrait.SetPacketId(pf.GetPacketId(portrait));
            portrait.WritePacketBody(protocol, buffer, pf);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
