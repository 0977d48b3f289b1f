// Stand-in for the skeletal-animation plug-in's UI component (Spine.Unity.SkeletonGraphic). Nothing is drawn:
// it holds the animation state, which it advances by the engine loop's frame time each Update, so that
// the current animation is recorded and its Complete callback fires (see AnimationState).
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
	public class SkeletonGraphic : MaskableGraphic
	{
		private readonly AnimationState _animationState = new AnimationState();

		public AnimationState AnimationState
		{
			get { return _animationState; }
		}

		private void Update()
		{
			_animationState.Update(Time.deltaTime);
		}
	}
}
