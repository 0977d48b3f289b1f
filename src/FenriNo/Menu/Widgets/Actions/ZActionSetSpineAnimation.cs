using Spine.Unity;
using UnityEngine;
using JalriNor.Logic.Actions;

namespace FenriNo.Menu.Widgets.Actions
{
	/// <summary>
	/// Sets the animation of the skeleton graphic under the target: the target, the animation name
	/// and whether it loops come from the values the action is played with, under the keys set
	/// here. The action ends once the animation is set.
	/// </summary>
	public class ZActionSetSpineAnimation : ZAction
	{
		[SerializeField]
		private string _targetKey = "target";
		[SerializeField]
		private string _animationNameKey = "king_result_animation_name";
		[SerializeField]
		private string _loopKey = "king_result_animation_loop";
		[SerializeField]
		private int _trackIndex = 0;

		protected override void DoBegin()
		{
			object target;
			object animationName;
			object loop;
			context.TryGetValue(_targetKey, out target);
			context.TryGetValue(_animationNameKey, out animationName);
			context.TryGetValue(_loopKey, out loop);

			GameObject targetObject = target as GameObject;
			SkeletonGraphic skeleton = targetObject != null ? targetObject.GetComponentInChildren<SkeletonGraphic>(true) : null;
			if (skeleton != null && animationName is string)
			{
				skeleton.AnimationState.SetAnimation(_trackIndex, (string)animationName, loop is bool && (bool)loop);
			}
			else
			{
				Debug.LogWarning(name + ": no skeleton under the target or no animation name to set");
			}

			End();
		}
	}
}
