// Stand-in for Unity's UnityEngine.EventSystems.IPointerClickHandler (headless engine stand-in): what a test or input stand-in calls on a pointer event.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
