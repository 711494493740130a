// Stand-in for Unity's TrailRenderer (headless engine stand-in): trail settings are kept as set;
// no trail is drawn.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        private float trailTime = 5f;
        private float widthAtStart = 1f;

        public float time
        {
            get { return trailTime; }
            set { trailTime = value; }
        }

        public float startWidth
        {
            get { return widthAtStart; }
            set { widthAtStart = value; }
        }
    }
}
