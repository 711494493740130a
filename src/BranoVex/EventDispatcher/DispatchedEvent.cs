namespace BranoVex.EventDispatcher
{
    /// <summary>
    /// An event that GlobalEventDispatcher hands to the [EventListener] methods taking its type.
    /// </summary>
    public interface DispatchedEvent
    {
    }
}
