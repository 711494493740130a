namespace Spine.Unity
{
    /// <summary>
    /// Exposed properties of the Skeleton MonoBehaviour class. Useful for code-interfacing.
    /// </summary>
    public interface ISkeletonComponent
    {
        /// <summary>
        /// The data asset the skeleton is built from.
        /// </summary>
        SkeletonDataAsset SkeletonDataAsset { get; }

        Skeleton Skeleton { get; }
    }
}
