// Stand-in for Unity's UnityEngine.Events.UnityAction<T0> (headless engine stand-in): a listener with one argument.
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
}
