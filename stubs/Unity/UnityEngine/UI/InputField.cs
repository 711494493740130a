// Stand-in for Unity's UnityEngine.UI.InputField (headless engine stand-in): text (null becomes "")
// is kept and a change fires onValueChanged; onEndEdit fires when the code or a test invokes it,
// as no keyboard is read.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string m_Text = "";
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                var v = value ?? "";
                if (m_Text == v)
                    return;
                m_Text = v;
                m_OnValueChanged.Invoke(m_Text);
            }
        }
    }
}
