using System.Collections;
using UnityEngine;

namespace JalriNor
{
	public static class ZMonoBehaviourExtCoroutine
	{
		/// <summary>
		/// Starts every routine at once as a coroutine of script and returns what to yield until
		/// the last of them has finished.
		/// </summary>
		public static IEnumerator StartAndWaitAll(this MonoBehaviour script, params IEnumerator[] routines)
		{
			var running = new int[] { 0 };
			foreach (IEnumerator routine in routines)
			{
				if (routine != null)
				{
					running[0]++;
					script.StartCoroutine(CoRunAndCount(routine, running));
				}
			}

			return CoWaitAll(running);
		}

		private static IEnumerator CoRunAndCount(IEnumerator routine, int[] running)
		{
			yield return routine;
			running[0]--;
		}

		private static IEnumerator CoWaitAll(int[] running)
		{
			while (running[0] > 0)
			{
				yield return null;
			}
		}
	}
}
