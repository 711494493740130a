// Stand-in for Unity's UnityEngine.UI.ScrollRect (headless engine stand-in): content (a
// RectTransform the scene wires) is scrolled inside the viewport (this object's rect when none is
// set). The normalized positions are read from and move the content as Unity computes them;
// a move fires onValueChanged at once, and a move made some other way (the content set directly,
// a tween) fires it in LateUpdate. With inertia a velocity decays and moves the content each frame.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform m_Content;
        private RectTransform m_Viewport;
        private bool m_Horizontal = true;
        private bool m_Vertical = true;
        private bool m_Inertia = true;
        private float m_DecelerationRate = 0.135f;
        private Vector2 m_Velocity;
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private Vector3 m_PrevPosition;
        private Vector2 m_PrevContentSize;
        private Vector2 m_PrevViewSize;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public bool inertia
        {
            get { return m_Inertia; }
            set { m_Inertia = value; }
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        private RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; } }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        /// <summary>The view and content extents along one axis, in the view's space; content smaller than
        /// the view counts as view-sized, placed by its pivot (as Unity does).</summary>
        private void Bounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            var view = viewRect;
            var r = view.rect;
            viewMin = axis == 0 ? r.xMin : r.yMin;
            viewSize = axis == 0 ? r.width : r.height;
            if (m_Content == null)
            {
                contentMin = 0f;
                contentSize = 0f;
                return;
            }
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            float min = float.MaxValue, max = float.MinValue;
            foreach (var c in corners)
            {
                var p = view.InverseTransformPoint(c)[axis];
                min = Mathf.Min(min, p);
                max = Mathf.Max(max, p);
            }
            contentSize = max - min;
            var center = (min + max) * 0.5f;
            var excess = viewSize - contentSize;
            if (excess > 0f)
            {
                center -= excess * (m_Content.pivot[axis] - 0.5f);
                contentSize = viewSize;
            }
            contentMin = center - contentSize * 0.5f;
        }

        private float GetNormalizedPosition(int axis)
        {
            float viewMin, viewSize, contentMin, contentSize;
            Bounds(axis, out viewMin, out viewSize, out contentMin, out contentSize);
            if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize))
                return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
                return;
            float viewMin, viewSize, contentMin, contentSize;
            Bounds(axis, out viewMin, out viewSize, out contentMin, out contentSize);
            var hiddenLength = contentSize - viewSize;
            var contentBoundsMinPosition = viewMin - value * hiddenLength;
            var localPosition = m_Content.localPosition;
            var newLocalPosition = localPosition[axis] + contentBoundsMinPosition - contentMin;
            if (Mathf.Abs(localPosition[axis] - newLocalPosition) > 0.01f)
            {
                localPosition[axis] = newLocalPosition;
                m_Content.localPosition = localPosition;
                var v = m_Velocity;
                v[axis] = 0f;
                m_Velocity = v;
                NotifyIfMoved();
            }
        }

        private bool Moved()
        {
            return m_Content.localPosition != m_PrevPosition || m_Content.rect.size != m_PrevContentSize || viewRect.rect.size != m_PrevViewSize;
        }

        private void UpdatePrevData()
        {
            if (m_Content == null)
                return;
            m_PrevPosition = m_Content.localPosition;
            m_PrevContentSize = m_Content.rect.size;
            m_PrevViewSize = viewRect.rect.size;
        }

        private void NotifyIfMoved()
        {
            if (m_Content == null || !Moved())
                return;
            UpdatePrevData();
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdatePrevData();
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null)
                return;
            if (m_Velocity != Vector2.zero)
            {
                if (m_Inertia)
                {
                    var dt = Time.unscaledDeltaTime;
                    var v = m_Velocity;
                    var p = m_Content.anchoredPosition;
                    for (var axis = 0; axis < 2; axis++)
                    {
                        if (axis == 0 ? !m_Horizontal : !m_Vertical)
                        {
                            v[axis] = 0f;
                            continue;
                        }
                        // There is no movement type here. Content coasts past its edges and is
                        // never pulled back or clamped, unlike Unity's default elastic ScrollRect.
                        v[axis] *= Mathf.Pow(m_DecelerationRate, dt);
                        if (Mathf.Abs(v[axis]) < 1f)
                            v[axis] = 0f;
                        p[axis] += v[axis] * dt;
                    }
                    m_Velocity = v;
                    m_Content.anchoredPosition = p;
                }
                else
                {
                    m_Velocity = Vector2.zero;
                }
            }
            NotifyIfMoved();
        }
    }
}
