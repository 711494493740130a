/*
 * A field-less event broadcast by MasterServerConnection when OnReconnectionGaveUp fires.
 */
using BranoVex.EventDispatcher;

namespace BranoVex.Network.Event
{
    public struct EventMasterServerReconnectionGaveUp : DispatchedEvent
    {
    }
}
