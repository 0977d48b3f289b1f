// Stand-in for UnityEngine.MonoBehaviour: the base of the game's scripts. Its messages (Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy) are found by reflection and called by EngineLoop; coroutines run there too.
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

		public bool useGUILayout { get; set; } = true;

		public static void print(object message)
		{
			Debug.Log(message);
		}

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
			foreach (Coroutine co in _coroutines.Where(c => !c._isInvoke).ToArray())
				Coroutines.Stop(co);
		}

		#endregion

		#region invoke

		public void Invoke(string methodName, float time)
		{
			Coroutines.StartInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Coroutines.StartInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			foreach (Coroutine co in _coroutines.Where(c => c._isInvoke).ToArray())
				Coroutines.Stop(co);
		}

		public void CancelInvoke(string methodName)
		{
			foreach (Coroutine co in _coroutines.Where(c => c._isInvoke && c._methodName == methodName).ToArray())
				Coroutines.Stop(co);
		}

		public bool IsInvoking()
		{
			return _coroutines.Any(c => c._isInvoke);
		}

		public bool IsInvoking(string methodName)
		{
			return _coroutines.Any(c => c._isInvoke && c._methodName == methodName);
		}

		#endregion
	}
}
