// Stand-in for Unity's Sprite (headless engine stand-in): missing art is a blank sprite.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        internal Sprite()
        {
            texture = new Texture2D(1, 1);
            rect = new Rect(0, 0, 1, 1);
        }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }
}
