// Stand-in for Unity's AnimatorCullingMode (headless engine stand-in): kept as set, nothing is culled.
namespace UnityEngine
{
    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }
}
