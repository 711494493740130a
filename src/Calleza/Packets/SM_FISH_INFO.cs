/*
 * Full fish record built by stacking three classes. This class adds rarity, level templates and
 * evolutions. SM_FISH_INFO_STATS_UPDATE adds battle statistics, and SM_FISH_INFO_UPDATE adds id,
 * skin, exp, level and cooldown. Each layer handles its own fields and then calls base, so this
 * class's data comes first on the wire and the SM_FISH_INFO_UPDATE fields come last.
 */
using BranoVex.Network.Packets;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using Calleza.Enums;


namespace Calleza.Packets
{
    public class SM_FISH_INFO : SM_FISH_INFO_STATS_UPDATE
    {
        public Rarity rarity;
        public FishLevelTemplate[] lvlInfos;
        public SM_FISH_EVOLUTION_INFO[] evolutions;

        public SM_FISH_INFO()
        {
        }

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            rarity = (Rarity)protocol.ReadEnum(buffer, typeof(Rarity));

            // Each list is a short count followed by entries, and each entry is a short length
            // slot plus a nested packet; an entry whose slot says 9 and whose body starts at 100
            // leaves the buffer at 109.
            lvlInfos = new FishLevelTemplate[(int)(buffer.getShort())];
            for (int i = 0; i < lvlInfos.Length; ++i)
            {
                int pkDataLen = protocol.ReadShort(buffer);
                int pkDataStartPos = buffer.Position;
                lvlInfos[i] = (FishLevelTemplate)pf.CreatePacket(buffer, null);
                buffer.position(pkDataStartPos + pkDataLen);
            }

            evolutions = new SM_FISH_EVOLUTION_INFO[(int)(buffer.getShort())];
            for (int i = 0; i < evolutions.Length; ++i)
            {
                int pkDataLen = protocol.ReadShort(buffer);
                int pkDataStartPos = buffer.Position;
                evolutions[i] = (SM_FISH_EVOLUTION_INFO)pf.CreatePacket(buffer, null);
                buffer.position(pkDataStartPos + pkDataLen);
            }

            // Called last, so the statistics and the base update fields follow both lists.
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteByte(buffer, (byte)rarity);

            // Both arrays must be non-null; an empty array writes a count of 0 and no entries.
            protocol.WriteShort(buffer, lvlInfos.Length);
            for (int i = 0; i < lvlInfos.Length; ++i)
            {
                protocol.WriteShort(buffer, (short)0);
                lvlInfos[i].SetPacketId(pf.GetPacketId(lvlInfos[i]));
                lvlInfos[i].WritePacketBody(protocol, buffer, pf);
            }

            protocol.WriteShort(buffer, evolutions.Length);
            for (int i = 0; i < evolutions.Length; ++i)
            {
                protocol.WriteShort(buffer, (short)0);
                evolutions[i].SetPacketId(pf.GetPacketId(evolutions[i]));
                evolutions[i].WritePacketBody(protocol, buffer, pf);
            }

            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
