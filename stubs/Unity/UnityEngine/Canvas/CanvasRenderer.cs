// Stand-in for Unity's UnityEngine.CanvasRenderer (headless engine stand-in): the tint a Graphic's
// cross-fades act on; nothing is drawn.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        private Color tint = Color.white;

        public Color GetColor() { return tint; }

        public void SetColor(Color color) { tint = color; }

        public float GetAlpha() { return tint.a; }

        public void SetAlpha(float alpha) { tint.a = alpha; }
    }
}
