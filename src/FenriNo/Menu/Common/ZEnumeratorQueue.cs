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
		private bool _isProcessing;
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
			_isProcessing = false;
			if (_processCoroutine != null)
			{
				StopCoroutine(_processCoroutine);
				_processCoroutine = null;
			}
		}

		private void TryProcess()
		{
			if (_isEnabled && !_isProcessing && _queue.Count > 0)
			{
				_isProcessing = true;
				_processCoroutine = StartCoroutine(CoProcess());
				// A process whose enumerators all end at once has ended inside StartCoroutine (and
				// one on an inactive object never started).
				_isProcessing = _isProcessing && _processCoroutine != null;
			}
		}

		private IEnumerator CoProcess()
		{
			while (_queue.Count > 0)
			{
				IEnumerator current = _queue.Dequeue();
				yield return current;
			}

			_isProcessing = false;
			_processCoroutine = null;
		}
	}
}
