// Stand-in for Unity's UnityEngine.EventSystems.IBeginDragHandler (headless engine stand-in): what a test or input stand-in calls on a pointer event.
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
}
