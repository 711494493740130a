// Stand-in for the Spine runtime's Attachment (headless engine stand-in): the named image or
// mesh a Slot shows.
namespace Spine
{
    public class Attachment
    {
        public Attachment(string name) { Name = name; }

        public string Name { get; private set; }

        public override string ToString() { return Name; }
    }
}
