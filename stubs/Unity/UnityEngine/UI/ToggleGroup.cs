// Stand-in for Unity's UnityEngine.UI.ToggleGroup (headless engine stand-in): the enabled Toggles
// that name this group; turning one on turns the others off. The member list is runtime state
// (readonly, so a copy made by Instantiate keeps its own).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        private bool m_AllowSwitchOff;
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
                m_Toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (var t in m_Toggles.ToArray())
                if (!ReferenceEquals(t, toggle))
                    t.SetFromGroup(false, sendCallback);
        }

        public bool AnyTogglesOn()
        {
            foreach (var t in m_Toggles)
                if (t.isOn)
                    return true;
            return false;
        }

    }
}
