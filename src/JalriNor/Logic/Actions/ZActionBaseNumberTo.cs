using System.Collections;
using UnityEngine;

namespace JalriNor.Logic.Actions
{
	/// <summary>
	/// Counts a number shown by the target from the "from" value of the context to its "to" value
	/// over the "duration" of the context (at once without one), then ends. Subclasses write each
	/// step as text.
	/// </summary>
	public abstract class ZActionBaseNumberTo : ZAction
	{
		[SerializeField]
		private ZActionParamGameObject _target = new ZActionParamGameObject { paramMode = ZActionParam.Mode.FromContext, contextKey = ZActionKey.target };

		[SerializeField]
		private ZActionParamFloat _from = new ZActionParamFloat(0f) { paramMode = ZActionParam.Mode.FromContext, contextKey = ZActionKey.from };

		[SerializeField]
		private ZActionParamFloat _to = new ZActionParamFloat(0f) { paramMode = ZActionParam.Mode.FromContext, contextKey = ZActionKey.to };

		[SerializeField]
		private ZActionParamFloat _duration = new ZActionParamFloat(0f) { paramMode = ZActionParam.Mode.FromContext, contextKey = ZActionKey.duration };

		protected abstract void SetTargetValue(GameObject target, string strValue);

		/// <summary>
		/// The text of a step: value lies between from and to.
		/// </summary>
		protected abstract string Format(double value);

		protected override void DoBegin()
		{
			StartCoroutine(CoChange());
		}

		private IEnumerator CoChange()
		{
			GameObject target = _target.GetValue(this);
			double from = _from.GetValue(this);
			double to = _to.GetValue(this);
			yield return CoTween(_duration.GetValue(this), share => SetTargetValue(target, Format(from + (to - from) * share)));
			End();
		}
	}
}
