// Stand-in for Unity's CircleCollider2D (headless engine stand-in): radius and offset are kept as
// set; there is no physics.
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        private float circleRadius = 0.5f;

        public float radius
        {
            get { return circleRadius; }
            set { circleRadius = value; }
        }
    }
}
