using System.Collections;
using UnityEngine;

namespace JalriNor.Logic.Actions
{
	public static class ZMonoBehaviourExtAction
	{
		/// <summary>
		/// What to yield until the action has ended; a null action is done at once.
		/// </summary>
		public static IEnumerator WaitAction(this MonoBehaviour script, ZAction action)
		{
			while (action != null && action.isBegun)
			{
				yield return null;
			}
		}
	}
}
