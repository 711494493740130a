// Part of the stand-in for the game's servers: a player or a bot in a match world (World.cs).
using System.Numerics;

namespace GameServer
{
    /// <summary>A player in a world, or a bot (no connection); its id is the account id, a bot's a small number.</summary>
    public class WorldPlayer
    {
        public long Id;
        public string Name;
        public sbyte FishId, SkinId;
        public Account Account;
        public Connection Connection;
        public bool Alive;
        public Vector2 Direction;
        /// <summary>Where the player steers to; null while it steers by direction.</summary>
        public Vector2? Point;
        public short Kills, Deaths, Streak, BestStreak;
        public int MaxFood, Evolutions, SkillReadyFrame;
    }
}
