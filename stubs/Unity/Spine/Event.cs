// Stand-in for the Spine runtime's Event (headless engine stand-in): a keyed event an animation
// fires; the stand-in's animations hold no keys, so none is fired, but Timeline names the type.
namespace Spine
{
    public class Event
    {
        public Event(float time, string name)
        {
            Time = time;
            Name = name;
        }

        public string Name { get; private set; }
        public float Time { get; private set; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }

        public override string ToString() { return Name; }
    }
}
