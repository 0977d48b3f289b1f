using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenriNo.Menu.Common
{
	/// <summary>
	/// Runs the enumerators added to it one after another, each as a coroutine of this component,
	/// while it is enabled. It starts disabled. Disable stops the one running (it is dropped) and
	/// keeps the rest for the next Enable.
	/// </summary>
	public class ZEnumeratorQueue : MonoBehaviour
	{
		private Queue<IEnumerator> _queue = new Queue<IEnumerator>();
		private Coroutine _processCoroutine;
		private bool _isEnabled;

		public void Add(IEnumerator enumerator)
		{
			_queue.Enqueue(enumerator);
			TryProcess();
		}

		public void Enable()
		{
			_isEnabled = true;
			TryProcess();
		}

		public void Disable()
		{
			_isEnabled = false;
			if (_processCoroutine != null)
			{
				StopCoroutine(_processCoroutine);
				_processCoroutine = null;
			}
		}

		private void TryProcess()
		{
			if (_isEnabled && _processCoroutine == null && _queue.Count > 0)
			{
				_processCoroutine = StartCoroutine(CoProcess());
			}
		}

		private IEnumerator CoProcess()
		{
			while (_queue.Count > 0)
			{
				IEnumerator current = _queue.Dequeue();
				yield return current;
			}

			_processCoroutine = null;
		}
	}
}
