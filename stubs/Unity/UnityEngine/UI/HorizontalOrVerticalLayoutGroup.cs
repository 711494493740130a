// Stand-in for Unity's UnityEngine.UI.HorizontalOrVerticalLayoutGroup (headless engine stand-in): spacing is kept; children are not moved.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        private float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }
}
