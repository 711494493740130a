// Stand-in for the Spine runtime's Skin (headless engine stand-in): the named skin a Skeleton
// wears.
namespace Spine
{
    public class Skin
    {
        public Skin(string name) { Name = name; }

        public string Name { get; private set; }

        public override string ToString() { return Name; }
    }
}
