/*
 * Carries no data; its type alone marks that the application is quitting.
 */
namespace BranoVex.EventDispatcher.Unity.UnityEventListeners
{
	public struct UnityApplicationQuitEvent : DispatchedEvent
    {
    }
}
