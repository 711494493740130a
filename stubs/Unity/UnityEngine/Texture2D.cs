// Stand-in for Unity's Texture2D (headless engine stand-in): nothing is rendered, so pixels read
// from the screen are blank.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        internal Texture2D() : this(1, 1) { }

        public TextureFormat format { get; private set; }

        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }

        public void Apply(bool updateMipmaps) { }
    }
}
