// Stand-in for Unity's UnityEngine.Events.PersistentCall (headless engine stand-in): a listener set
// in the editor and kept in the prefab's data, the target object and the name of a public method
// called with no arguments.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    internal class PersistentCall
    {
        [SerializeField]
        private Object m_Target;

        [SerializeField]
        private string m_MethodName;

        /// <summary>Calls the method on the target, or on the first component of a target GameObject that has it; a destroyed target is skipped.</summary>
        internal void Invoke()
        {
            if (m_Target == null)
                return;
            var go = m_Target as GameObject;
            foreach (var target in go != null ? go.GetComponents<Object>() : new[] { m_Target })
            {
                var method = target.GetType().GetMethod(m_MethodName, Type.EmptyTypes);
                if (method != null && method.ReturnType == typeof(void))
                {
                    ((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method))();
                    return;
                }
            }
        }
    }
}
