// Stand-in for Unity's UnityEngine.Events.UnityEvent<T0> (headless engine stand-in): Invoke calls every listener in order.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }

        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var d in CallsToInvoke())
                ((UnityAction<T0>)d)(arg0);
        }
    }
}
