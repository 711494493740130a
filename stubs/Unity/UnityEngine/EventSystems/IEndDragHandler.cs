// Stand-in for Unity's UnityEngine.EventSystems.IEndDragHandler (headless engine stand-in): what a test or input stand-in calls on a pointer event.
namespace UnityEngine.EventSystems
{
    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
