/*
 * A dispatched event carrying two strings, Error and Details, which its constructor sets together.
 */
using BranoVex.EventDispatcher;

namespace BranoVex.Network.Event
{
    public struct EventAuthFailed : DispatchedEvent
    {
        public string Error;
        public string Details;

        public EventAuthFailed(string error, string details)
        {
            Error = error;
            Details = details;
        }
    }
}
