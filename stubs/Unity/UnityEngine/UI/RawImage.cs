// Stand-in for Unity's UnityEngine.UI.RawImage (headless engine stand-in): the texture is kept.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                if (ReferenceEquals(m_Texture, value))
                    return;
                m_Texture = value;
                SetAllDirty();
            }
        }

        public override Texture mainTexture { get { return m_Texture; } }
    }
}
