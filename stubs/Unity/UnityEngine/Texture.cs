// Stand-in for Unity's Texture (headless engine stand-in): a blank image of a size.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }
}
