/*
 * Carries no data; its type alone marks one physics step.
 */
namespace BranoVex.EventDispatcher.Unity.UnityEventListeners
{
	public struct UnityFixedUpdateEvent : DispatchedEvent
    {
    }
}
