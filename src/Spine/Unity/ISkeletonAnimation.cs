/*
 * A skeleton animation component exposing its skeleton, a late update step for mesh renderers, and
 * three bone update events: local, world and complete.
 */
namespace Spine.Unity {
	public interface ISkeletonAnimation {
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;

		/// <summary>Update any <see cref="MeshRenderer"/>-like components.</summary>
		void LateUpdate();

		/// <summary>Gets the skeleton.</summary>
		Skeleton Skeleton { get; }
	}

	/// <summary>
	/// Handlers receive the animation that raised the event.
	/// </summary>
	public delegate void UpdateBonesDelegate (ISkeletonAnimation skeletonRenderer);
}
