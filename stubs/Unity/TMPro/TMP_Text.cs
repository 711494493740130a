// Stand-in for TextMesh Pro's TMPro.TMP_Text (headless engine stand-in): text and font size are
// kept; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private string m_text = "";
        private float m_fontSize = 36f;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                if (m_text == value)
                    return;
                m_text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }
    }
}
