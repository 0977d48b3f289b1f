// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	/// <summary>
	/// Unity also declares these delegates and UnityEvent with three and four arguments; this stub
	/// stops at two.
	/// </summary>
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> _listeners = new List<Delegate>();

		protected void Add(Delegate call)
		{
			if (call != null)
				_listeners.Add(call);
		}

		protected void Remove(Delegate call)
		{
			_listeners.RemoveAll(l => l.Equals(call));
		}

		public void RemoveAllListeners()
		{
			_listeners.Clear();
		}

		// Listeners in the order they were added; one added or removed during a call takes effect next time.
		protected IEnumerable<T> Listeners<T>() where T : Delegate
		{
			foreach (Delegate d in _listeners.ToArray())
				yield return (T)d;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }

		public void Invoke()
		{
			foreach (UnityAction a in Listeners<UnityAction>())
				a();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> a in Listeners<UnityAction<T0>>())
				a(arg0);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (UnityAction<T0, T1> a in Listeners<UnityAction<T0, T1>>())
				a(arg0, arg1);
		}
	}
}
