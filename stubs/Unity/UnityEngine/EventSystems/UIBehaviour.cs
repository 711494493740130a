// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour (headless engine stand-in): the base of
// the UI components, with the life-cycle messages as overridable methods (the frame loop finds
// and calls them by name, as for any script).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }

        protected virtual void OnEnable() { }

        protected virtual void Start() { }

        protected virtual void OnDisable() { }

        protected virtual void OnDestroy() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}
