// Stand-in for Unity's UnityEngine.EventSystems.IPointerDownHandler (headless engine stand-in): what a test or input stand-in calls on a pointer event.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
