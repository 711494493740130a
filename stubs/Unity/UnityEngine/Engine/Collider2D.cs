// Stand-in for Unity's Collider2D (headless engine stand-in): shape settings are kept as set;
// there is no physics.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        private bool trigger;
        private Vector2 center;

        public bool isTrigger
        {
            get { return trigger; }
            set { trigger = value; }
        }

        public Vector2 offset
        {
            get { return center; }
            set { center = value; }
        }
    }
}
