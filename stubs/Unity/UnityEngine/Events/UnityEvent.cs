// Stand-in for Unity's UnityEngine.Events.UnityEvent (headless engine stand-in): Invoke calls the persistent calls, then every listener in order.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }

        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }

        public void Invoke()
        {
            InvokePersistentCalls();
            foreach (var d in CallsToInvoke())
                ((UnityAction)d)();
        }
    }
}
