// Stand-in for Unity's AnimationClip (headless engine stand-in): a named clip with a length; a
// missing clip is a blank one of length 0.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; internal set; }
    }
}
