// Stand-in for Unity's SpriteRenderer (headless engine stand-in): sprite, color and flipX are kept
// as set; nothing is drawn.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        private Sprite shownSprite;
        private Color tint = Color.white;
        private bool flipHorizontal;

        public Sprite sprite
        {
            get { return shownSprite; }
            set { shownSprite = value; }
        }

        public Color color
        {
            get { return tint; }
            set { tint = value; }
        }

        public bool flipX
        {
            get { return flipHorizontal; }
            set { flipHorizontal = value; }
        }
    }
}
