// Stand-in for Unity's UnityEngine.Events.UnityAction (headless engine stand-in): a listener with no argument.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
