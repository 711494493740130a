// Stand-in for the Spine runtime's AtlasPage (headless engine stand-in): one texture page of an
// atlas, handed to a TextureLoader.
namespace Spine
{
    public class AtlasPage
    {
        public string name;
        public object rendererObject;
        public int width, height;
    }
}
