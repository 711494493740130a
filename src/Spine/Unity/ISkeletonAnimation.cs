namespace Spine.Unity
{
	/// <summary>
	/// Raised when the Skeleton and its bones are about to be updated.
	/// </summary>
	/// <param name="animatedSkeletonComponent">Animated skeleton component.</param>
	public delegate void UpdateBonesDelegate (ISkeletonAnimation animatedSkeletonComponent);

	/// <summary>
	/// Skeleton animation interface, containing Spine events necessary for proper animation.
	/// </summary>
	public interface ISkeletonAnimation {
		/// <summary>
		/// OnUpdateLocal is raised when a SkeletonAnimation component is going to update its skeleton.
		/// Only raised if a SkeletonAnimation component does the reading of the Skeleton object.
		/// </summary>
		event UpdateBonesDelegate UpdateLocal;
		/// <summary>
		/// OnUpdateWorld is raised when a SkeletonAnimation component is done updating its skeleton.
		/// It is raised after the skeleton is fully posed by the animation.
		/// </summary>
		event UpdateBonesDelegate UpdateWorld;
		/// <summary>
		/// OnUpdateComplete is raised when a SkeletonAnimation component is done updating the transforms.
		/// It is raised after the skeleton is fully posed by the animation, and after constraints are updated.
		/// </summary>
		event UpdateBonesDelegate UpdateComplete;

		/// <summary>
		/// Raises UpdateLocal, UpdateWorld and UpdateComplete in that order.
		/// </summary>
		void LateUpdate ();

		/// <summary>
		/// The skeleton posed by this component.
		/// </summary>
		Skeleton Skeleton { get; }
	}
}
