// Stand-in for Unity's UnityEngine.UI.Image (headless engine stand-in): sprite, type, fill method and
// fillAmount (kept within 0..1) are kept; SetNativeSize sizes the rect to the sprite.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

        private Sprite m_Sprite;
        private Type m_Type = Type.Simple;
        private FillMethod m_FillMethod = FillMethod.Radial360;
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (ReferenceEquals(m_Sprite, value))
                    return;
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public Type type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public FillMethod fillMethod
        {
            get { return m_FillMethod; }
            set { m_FillMethod = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }




        /// <summary>
        /// With no sprite this gives null, while Unity gives its white texture.
        /// </summary>
        public override Texture mainTexture { get { return m_Sprite == null ? null : m_Sprite.texture; } }

        public override void SetNativeSize()
        {
            if (m_Sprite == null)
                return;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            // Uses the sprite's raw pixel size. Unity divides it by the sprite's pixels per unit
            // relative to the canvas reference.
            rt.sizeDelta = m_Sprite.rect.size;
            SetAllDirty();
        }
    }
}
