/*
 * Adds a fish's battle statistics on top of SM_FISH_INFO_UPDATE: six ints, two signed bytes and a
 * trophy int, serialized in a fixed order before the base fields. SM_FISH_INFO extends it further.
 */
using BranoVex.Network.Packets;
using BranoVex.Network;
using BranoVex.Network.Buffer;


namespace Calleza.Packets
{
    public class SM_FISH_INFO_STATS_UPDATE : SM_FISH_INFO_UPDATE
    {
        public int totalBattles;
        public int deaths;

        public int topOnePlacings;
        public int topThreePlacings;

        public int fishEaten;

        public int largestSize;

        /// <summary>
        /// sbyte caps these at 127, so larger evolution or streak values cannot be carried.
        /// </summary>
        public sbyte highestEvo;
        public sbyte highestKillStreak;

        public int trophies;

        public SM_FISH_INFO_STATS_UPDATE()
        {
        }

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // Fields carry no tags, so this order must match WritePacketData exactly; swapping
            // deaths and totalBattles on one side would silently swap their values.
            totalBattles = protocol.ReadInt(buffer);
            deaths = protocol.ReadInt(buffer);
            topOnePlacings = protocol.ReadInt(buffer);
            topThreePlacings = protocol.ReadInt(buffer);
            fishEaten = protocol.ReadInt(buffer);
            largestSize = protocol.ReadInt(buffer);
            highestEvo = protocol.ReadSByte(buffer);
            highestKillStreak = protocol.ReadSByte(buffer);

            trophies = protocol.ReadInt(buffer);

            // The base fields (fishId, skinId, exp, fishLvl, cooldown) follow the trophies int.
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, totalBattles);
            protocol.WriteInt(buffer, deaths);
            protocol.WriteInt(buffer, topOnePlacings);
            protocol.WriteInt(buffer, topThreePlacings);
            protocol.WriteInt(buffer, fishEaten);
            protocol.WriteInt(buffer, largestSize);
            protocol.WriteSByte(buffer, highestEvo);
            protocol.WriteSByte(buffer, highestKillStreak);

            protocol.WriteInt(buffer, trophies);

            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
