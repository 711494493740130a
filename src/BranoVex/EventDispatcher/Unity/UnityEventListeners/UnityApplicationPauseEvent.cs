/*
 * Struct implementing DispatchedEvent; a default instance has IsPaused false.
 */
namespace BranoVex.EventDispatcher.Unity.UnityEventListeners
{
	public struct UnityApplicationPauseEvent : DispatchedEvent
    {
        public bool IsPaused;
    }
}
