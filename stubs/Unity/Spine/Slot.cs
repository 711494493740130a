// Stand-in for the Spine runtime's Slot (headless engine stand-in): a named slot of a Skeleton
// and the attachment it currently shows (null for none).
namespace Spine
{
    public class Slot
    {
        public Slot(string name) { Name = name; }

        public string Name { get; private set; }
        public Attachment Attachment { get; set; }

        public override string ToString() { return Name; }
    }
}
