/*
 * Struct implementing DispatchedEvent; a default instance has IsFocused false.
 */
namespace BranoVex.EventDispatcher.Unity.UnityEventListeners
{
	public struct UnityApplicationFocusEvent : DispatchedEvent
    {
        public bool IsFocused;
    }
}
