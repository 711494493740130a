// Part of the stand-in for the game's servers: an egg a fish's poo skill lays in a match world (World.cs).
using System.Numerics;

namespace GameServer
{
    public class Egg
    {
        public short Id;
        public Eater Layer;
        public Vector2 Position;
        public int Till;
    }
}
