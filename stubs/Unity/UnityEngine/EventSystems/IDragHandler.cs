// Stand-in for Unity's UnityEngine.EventSystems.IDragHandler (headless engine stand-in): what a test or input stand-in calls on a pointer event.
namespace UnityEngine.EventSystems
{
    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
