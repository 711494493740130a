// Stand-in for Unity's UnityEngine.UI.AspectRatioFitter (headless engine stand-in): the ratio is
// kept; no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class AspectRatioFitter : UIBehaviour
    {
        private float m_AspectRatio = 1f;

        public float aspectRatio
        {
            get { return m_AspectRatio; }
            set { m_AspectRatio = value; }
        }
    }
}
