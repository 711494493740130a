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

        /// <summary>
        /// Does nothing here, unlike Unity, which copies the given screen rectangle into the
        /// texture; this texture keeps no pixels at all.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>
        /// Both Apply overloads are empty here; Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>A valid PNG of the texture's size; nothing is rendered, so every pixel is black.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new System.IO.MemoryStream();
            for (var y = 0; y < height; y++)
            {
                raw.WriteByte(0);
                raw.Write(new byte[width * 3], 0, width * 3);
            }
            var zipped = new System.IO.MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(zipped, System.IO.Compression.CompressionLevel.Fastest, true))
                raw.WriteTo(z);
            var png = new System.IO.MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            PutInt(header, 0, width);
            PutInt(header, 4, height);
            header[8] = 8;
            // Colour type 2 is RGB without alpha, so the PNG ignores the texture's format, whereas
            // Unity writes an alpha channel for formats that have one.
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", zipped.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void PutInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static uint Crc32(byte[] data)
        {
            var c = 0xFFFFFFFFu;
            foreach (var b in data)
            {
                c ^= b;
                for (var k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xFFFFFFFFu;
        }

        private static void Chunk(System.IO.Stream png, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
            System.Array.Copy(data, 0, body, 4, data.Length);
            var len = new byte[4];
            PutInt(len, 0, data.Length);
            png.Write(len, 0, 4);
            png.Write(body, 0, body.Length);
            var crc = new byte[4];
            PutInt(crc, 0, (int)Crc32(body));
            png.Write(crc, 0, 4);
        }

        public void Apply(bool updateMipmaps) { }
    }
}
