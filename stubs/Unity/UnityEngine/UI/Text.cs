// Stand-in for Unity's UnityEngine.UI.Text (headless engine stand-in): text (null becomes "") and
// font size are kept; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string m_Text = "";
        private int m_FontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                var v = value ?? "";
                if (m_Text == v)
                    return;
                m_Text = v;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }
    }
}
