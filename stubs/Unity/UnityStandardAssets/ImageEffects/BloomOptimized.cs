// Stand-in for Unity Standard Assets' BloomOptimized image effect (headless stand-in): its
// settings as plain fields; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [RequireComponent(typeof(Camera))]
    public class BloomOptimized : MonoBehaviour
    {
        public float intensity = 0.75f;
        public float blurSize = 1.0f;
        public int blurIterations = 1;
    }
}
