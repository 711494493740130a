using System;

namespace BranoVex.EventDispatcher
{
    /// <summary>
    /// Marks a method, public or not, with one parameter of an event type: GlobalEventDispatcher
    /// calls it with each event of exactly that type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class EventListenerAttribute : Attribute
    {
    }
}
