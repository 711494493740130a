/*
 * Holds the world's constants and sends them as two ints, one short and five floats in a fixed
 * order. SM_WORLD_INFO writes it as a nested packet behind a length short, and its reader skips to
 * that declared end after this body is read.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// The constants of the match world, carried by SM_WORLD_INFO.
    /// </summary>
    public class WorldData : Packet
    {
        /// <summary>
        /// A single int on the wire; no separate second dimension is sent.
        /// </summary>
        public int WorldWidthAndHeight;
        /// <summary>
        /// Length of one world frame in milliseconds.
        /// </summary>
        public int FrameDuration;
        /// <summary>
        /// Sent as a short, so it must lie within -32768 to 32767.
        /// </summary>
        public short SplitFoodRequired;
        public float DefaultFoodRadius;
        public float BigFishDangerDistance;
        public float BigFishDangerScale;
        public float SeaWeedAffectingRadius;
        public float SeaWeedDangerDistance;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // The read order must match WritePacketData exactly; swapping two floats would still
            // parse but would give each constant the other's value.
            WorldWidthAndHeight = protocol.ReadInt(buffer);
            FrameDuration = protocol.ReadInt(buffer);
            SplitFoodRequired = protocol.ReadShort(buffer);
            DefaultFoodRadius = protocol.ReadFloat(buffer);
            BigFishDangerDistance = protocol.ReadFloat(buffer);
            BigFishDangerScale = protocol.ReadFloat(buffer);
            SeaWeedAffectingRadius = protocol.ReadFloat(buffer);
            SeaWeedDangerDistance = protocol.ReadFloat(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, WorldWidthAndHeight);
            protocol.WriteInt(buffer, FrameDuration);
            protocol.WriteShort(buffer, SplitFoodRequired);
            protocol.WriteFloat(buffer, DefaultFoodRadius);
            protocol.WriteFloat(buffer, BigFishDangerDistance);
            protocol.WriteFloat(buffer, BigFishDangerScale);
            protocol.WriteFloat(buffer, SeaWeedAffectingRadius);
            protocol.WriteFloat(buffer, SeaWeedDangerDistance);
        }
    }
}
