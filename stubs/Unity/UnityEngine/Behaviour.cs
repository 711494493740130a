// Stand-in for Unity's Behaviour (headless engine stand-in): enabled, with OnEnable/OnDisable
// called as it changes on a live object.
using UnityStandIn;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                Engine.EnabledChanged(this);
            }
        }

        internal void SetEnabledRaw(bool value) { isEnabled = value; }

        public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }
    }
}
