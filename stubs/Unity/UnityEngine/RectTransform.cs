// Stand-in for Unity's RectTransform (headless engine stand-in): anchors, pivot, size and the
// rect they give; anchoredPosition is kept as the local x/y position. Every GameObject of the
// stand-in carries one.
using UnityStandIn;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPos.x, localPos.y); }
            set { localPosition = new Vector3(value.x, value.y, localPos.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPos; }
            set { localPosition = value; }
        }

        private Vector2 ParentSize()
        {
            var p = parentTransform as RectTransform;
            return p == null ? new Vector2(Screen.width, Screen.height) : p.rect.size;
        }

        public Rect rect
        {
            get
            {
                var ps = ParentSize();
                var size = new Vector2(ps.x * (anchorMax.x - anchorMin.x) + sizeDelta.x, ps.y * (anchorMax.y - anchorMin.y) + sizeDelta.y);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                var max = offsetMax;
                sizeDelta = max - value;
                anchoredPosition = value + Vector2.Scale(sizeDelta, pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                var min = offsetMin;
                sizeDelta = value - min;
                anchoredPosition = min + Vector2.Scale(sizeDelta, pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var ps = ParentSize();
            var d = sizeDelta;
            d[(int)axis] = size - ps[(int)axis] * (anchorMax[(int)axis] - anchorMin[(int)axis]);
            sizeDelta = d;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            var axis = edge == Edge.Left || edge == Edge.Right ? 0 : 1;
            var end = edge == Edge.Right || edge == Edge.Top;
            var a = anchorMin;
            var b = anchorMax;
            a[axis] = b[axis] = end ? 1f : 0f;
            anchorMin = a;
            anchorMax = b;
            var d = sizeDelta;
            d[axis] = size;
            sizeDelta = d;
            var p = anchoredPosition;
            p[axis] = end ? -inset - size * (1f - pivot[axis]) : inset + size * pivot[axis];
            anchoredPosition = p;
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (var i = 0; i < 4; i++)
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        /// <summary>
        /// Empty in this stub: rect is recomputed from the anchors, sizeDelta, pivot and parent
        /// size on every read, so nothing is cached to refresh, while Unity uses this call to
        /// recompute its stored rect data at once.
        /// </summary>
        public void ForceUpdateRectTransforms() { }
    }
}
