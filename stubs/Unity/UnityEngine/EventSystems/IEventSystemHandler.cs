// Stand-in for Unity's UnityEngine.EventSystems.IEventSystemHandler (headless engine stand-in): the marker of event handlers.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
