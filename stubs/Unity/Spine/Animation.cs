// Stand-in for the Spine runtime's Animation (headless engine stand-in): a name and a duration;
// skeleton data is not read, so every animation lasts DefaultDuration seconds.
namespace Spine
{
    public class Animation
    {
        /// <summary>The length given to every animation the stand-in creates.</summary>
        public static float DefaultDuration = 1f;

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; private set; }
        public float Duration { get; set; }

        public override string ToString() { return Name; }
    }
}
