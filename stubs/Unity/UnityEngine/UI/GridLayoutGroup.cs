// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup (headless engine stand-in): cell size and
// spacing are kept; children are not moved.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        private Vector2 m_CellSize = new Vector2(100f, 100f);
        private Vector2 m_Spacing = Vector2.zero;

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }
}
