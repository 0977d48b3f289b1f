using System.Collections;
using UnityEngine;

namespace JalriNor.Logic.Actions
{
	/// <summary>
	/// Moves the colour of the target from its current one to the "to" colour of the context over
	/// the "duration" of the context (at once without one), then ends.
	/// </summary>
	public abstract class ZActionBaseColor : ZAction
	{
		[SerializeField]
		private ZActionParamGameObject _target = new ZActionParamGameObject { paramMode = ZActionParam.Mode.FromContext, contextKey = ZActionKey.target };

		[SerializeField]
		private ZActionParamColor _to = new ZActionParamColor(Color.white) { paramMode = ZActionParam.Mode.FromContext, contextKey = ZActionKey.to };

		[SerializeField]
		private ZActionParamFloat _duration = new ZActionParamFloat(0f) { paramMode = ZActionParam.Mode.FromContext, contextKey = ZActionKey.duration };

		protected abstract Color GetTargetColor(GameObject target);

		protected abstract void SetTargetColor(GameObject target, Color color);

		protected override void DoBegin()
		{
			StartCoroutine(CoChange());
		}

		private IEnumerator CoChange()
		{
			GameObject target = _target.GetValue(this);
			Color from = GetTargetColor(target);
			Color to = _to.GetValue(this);
			yield return CoTween(_duration.GetValue(this), share => SetTargetColor(target, Color.Lerp(from, to, share)));
			End();
		}
	}
}
