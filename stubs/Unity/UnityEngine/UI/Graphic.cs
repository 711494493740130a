// Stand-in for Unity's UnityEngine.UI.Graphic (headless engine stand-in): color, material and
// raycastTarget are kept; cross-fades act on the CanvasRenderer's tint and reach their end value
// at once; the dirty marks do nothing, as nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;
        private Material m_Material;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                    return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        /// <summary>
        /// Gives null when no material is set, where Unity falls back to the default UI material.
        /// </summary>
        public virtual Material material
        {
            get { return m_Material; }
            set
            {
                m_Material = value;
                SetMaterialDirty();
            }
        }

        /// <summary>
        /// Always null here; Unity's base Graphic returns the white default texture.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public CanvasRenderer canvasRenderer
        {
            get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty() { }

        public virtual void SetVerticesDirty() { }

        public virtual void SetMaterialDirty() { }

        public virtual void SetNativeSize() { }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useAlpha && !useRGB)
                return;
            var renderer = canvasRenderer;
            var current = renderer.GetColor();
            var end = targetColor;
            if (!useRGB)
                end = new Color(current.r, current.g, current.b, targetColor.a);
            if (!useAlpha)
                end.a = current.a;
            renderer.SetColor(end);
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
        }
    }
}
