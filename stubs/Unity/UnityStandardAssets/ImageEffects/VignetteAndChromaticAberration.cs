// Stand-in for Unity Standard Assets' VignetteAndChromaticAberration image effect (headless
// stand-in): its settings as plain fields; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [RequireComponent(typeof(Camera))]
    public class VignetteAndChromaticAberration : MonoBehaviour
    {
        public float intensity = 0.036f;
        public float chromaticAberration = 0.2f;
        public float blur = 0.0f;
        public float blurSpread = 0.75f;
    }
}
