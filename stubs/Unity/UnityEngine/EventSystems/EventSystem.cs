// Stand-in for Unity's UnityEngine.EventSystems.EventSystem (headless engine stand-in): no input
// is read; current is the first enabled EventSystem, or null when the scene has none.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (current == null)
                current = this;
        }

        protected override void OnDisable()
        {
            if (ReferenceEquals(current, this))
                current = null;
            base.OnDisable();
        }
    }
}
