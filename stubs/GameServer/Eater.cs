// Part of the stand-in for the game's servers: one fish swimming in a match world (World.cs); a
// player's split pieces are eaters of one owner.
using System.Numerics;

namespace GameServer
{
    public class Eater
    {
        public long Id;
        public WorldPlayer Owner;
        public Vector2 Position, Start, Velocity;
        public short Food;
        public sbyte Evolution;
        public int GodModeTill, MergeFrame, SpeedUpTill;
        public float SpeedUp;
        /// <summary>The sea weed holding the fish (-1: none) and the frame it lets go.</summary>
        public short TrappedBy = -1;
        public int TrappedTill;
    }
}
