// Stand-in for Unity's TextAsset (headless engine stand-in).
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text { get { return Encoding.UTF8.GetString(data); } }

        public byte[] bytes { get { return data; } }

        public override string ToString() { return text; }
    }
}
