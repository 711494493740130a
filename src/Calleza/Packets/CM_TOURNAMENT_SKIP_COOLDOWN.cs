using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// Spends tickets (the TOURNAMENT_COOLDOWN_COST setting) to end a fish's tournament
    /// cooldown; the server answers SM_FISH_INFO_STATS_UPDATE for the fish and SM_ITEM_INFO for the
    /// tickets.
    /// </summary>
    public class CM_TOURNAMENT_SKIP_COOLDOWN : MSPacket
    {
        public sbyte fishId;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            fishId = protocol.ReadSByte(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, fishId);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
