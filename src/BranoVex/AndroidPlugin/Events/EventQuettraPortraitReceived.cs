using BranoVex.EventDispatcher;

namespace BranoVex.AndroidPlugin.Events
{
    /// <summary>
    /// Broadcast when the Android audience plug-in (Quettra) hands over the player's portrait, a
    /// JSON object of strings and string arrays.
    /// </summary>
    public class EventQuettraPortraitReceived : DispatchedEvent
    {
        public string Portrait { get; private set; }

        public EventQuettraPortraitReceived(string portrait)
        {
            Portrait = portrait;
        }
    }
}
