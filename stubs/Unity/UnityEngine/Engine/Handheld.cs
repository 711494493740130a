// Stand-in for Unity's Handheld (headless engine stand-in): this player has no vibration motor, so Vibrate does nothing.
namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate() { }
    }
}
