// Stand-in for the skeletal-animation plug-in's component driven by the engine's Animator
// (Spine.Unity.SkeletonAnimator). Nothing is drawn; it holds the skeleton the game sets a skin on, and
// brings along the Animator that drives it, which the game fetches from the same object.
using UnityEngine;

namespace Spine.Unity
{
	[RequireComponent(typeof(Animator))]
	public class SkeletonAnimator : MonoBehaviour
	{
		private readonly Skeleton _skeleton = new Skeleton();

		public Skeleton skeleton
		{
			get { return _skeleton; }
		}

		public Skeleton Skeleton
		{
			get { return _skeleton; }
		}
	}
}
