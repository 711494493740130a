// Stand-in for Spine.Unity's SkeletonDataAsset (headless engine stand-in): the asset a skeleton
// component is built from; skeleton JSON and atlases are not read, so it holds no data.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }
}
