using System.Collections.Generic;
using UnityEngine;

namespace JalriNor.Unity3d
{
	public static class ZTransformExt
	{
		/// <summary>
		/// The direct children, in order.
		/// </summary>
		public static IEnumerable<Transform> EnChildren(this Transform transform)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				yield return transform.GetChild(i);
			}
		}
	}
}
