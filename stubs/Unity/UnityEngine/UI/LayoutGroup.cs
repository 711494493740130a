// Stand-in for Unity's UnityEngine.UI.LayoutGroup (headless engine stand-in): the padding is kept;
// children are not moved, as no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        private RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }
    }
}
