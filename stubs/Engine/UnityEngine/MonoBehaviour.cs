// Stand-in for UnityEngine.MonoBehaviour: the base of the game's scripts. Its messages (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy) are found by reflection and called by EngineLoop; coroutines run there too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;
		internal bool _enableCalled;
		internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

		#region coroutines

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			return Coroutines.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = (IEnumerator)Messages.InvokeForResult(this, methodName, value);
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
				return null;
			}
			return Coroutines.Start(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in _coroutines.Where(c => c._root == routine).ToArray())
				Coroutines.Stop(co);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine._owner == this)
				Coroutines.Stop(routine);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in _coroutines.Where(c => c._methodName == methodName).ToArray())
				Coroutines.Stop(co);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in _coroutines.ToArray())
				Coroutines.Stop(co);
		}

		#endregion
	}
}
