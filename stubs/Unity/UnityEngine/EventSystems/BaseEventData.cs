// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData (headless engine stand-in): the data
// handed to event handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }

        public bool used { get; private set; }

        public void Use() { used = true; }
    }
}
