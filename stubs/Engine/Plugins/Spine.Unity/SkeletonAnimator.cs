// Stand-in for the skeletal-animation plug-in's component driven by the engine's Animator
// (Spine.Unity.SkeletonAnimator). Nothing is drawn; it holds the skeleton the game sets a skin on.
using UnityEngine;

namespace Spine.Unity
{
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
