/*
 * A field-less DispatchedEvent; listeners react to its type alone.
 */
using BranoVex.EventDispatcher;

namespace BranoVex.Network.Event
{
    public struct EventCouldntConnectToMasterServer : DispatchedEvent
    {
    }
}
