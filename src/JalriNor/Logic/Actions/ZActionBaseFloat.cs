using System.Collections;
using UnityEngine;

namespace JalriNor.Logic.Actions
{
	/// <summary>
	/// Moves a number of the target from its current value to the "to" value of the context over
	/// the "duration" of the context (at once without one), then ends.
	/// </summary>
	public abstract class ZActionBaseFloat : ZAction
	{
		[SerializeField]
		private ZActionParamGameObject _target = new ZActionParamGameObject { paramMode = ZActionParam.Mode.FromContext, contextKey = ZActionKey.target };

		[SerializeField]
		private ZActionParamFloat _to = new ZActionParamFloat(0f) { paramMode = ZActionParam.Mode.FromContext, contextKey = ZActionKey.to };

		[SerializeField]
		private ZActionParamFloat _duration = new ZActionParamFloat(0f) { paramMode = ZActionParam.Mode.FromContext, contextKey = ZActionKey.duration };

		protected abstract float GetValue(GameObject target);

		protected abstract void SetValue(GameObject target, float value);

		protected override void DoBegin()
		{
			StartCoroutine(CoChange());
		}

		private IEnumerator CoChange()
		{
			GameObject target = _target.GetValue(this);
			float from = GetValue(target);
			float to = _to.GetValue(this);
			yield return CoTween(_duration.GetValue(this), share => SetValue(target, Mathf.Lerp(from, to, share)));
			End();
		}
	}
}
