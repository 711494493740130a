// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData (headless engine stand-in): the
// pointer state a test or an input stand-in fills in and hands to the pointer handlers.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId { get; set; }

        public InputButton button { get; set; }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }


        public int clickCount { get; set; }

        public float clickTime { get; set; }

        public bool dragging { get; set; }


        public GameObject pointerPress { get; set; }

    }
}
