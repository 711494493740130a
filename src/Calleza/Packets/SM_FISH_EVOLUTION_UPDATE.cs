/*
 * Update for one fish evolution: the fish id and the evolution as signed bytes, a
 * FishEvolutionState sent as one byte, and a long breeding-finish time, all read and written in
 * the same order.
 */
using Calleza.Enums;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_FISH_EVOLUTION_UPDATE : Packet
    {
        public sbyte fishId;
        public sbyte evolution;

        public FishEvolutionState fishState;
        /// <summary>
        /// The shown code only copies this as a 64-bit value and applies no unit conversion.
        /// </summary>
        public long fishFinishedBreedingTimeMs;

        public SM_FISH_EVOLUTION_UPDATE()
        {

        }

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {

            fishId = protocol.ReadSByte(buffer);
            evolution = protocol.ReadSByte(buffer);
            // Must be read as the single byte that WritePacketData emits, so state values above
            // 255 cannot be represented.
            fishState = (FishEvolutionState)protocol.ReadEnum(buffer, typeof(FishEvolutionState));
            fishFinishedBreedingTimeMs = protocol.ReadLong(buffer);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {

            protocol.WriteSByte(buffer, fishId);
            protocol.WriteSByte(buffer, evolution);
            protocol.WriteByte(buffer, (byte)fishState);
            protocol.WriteLong(buffer, fishFinishedBreedingTimeMs);
        }
    }
}
