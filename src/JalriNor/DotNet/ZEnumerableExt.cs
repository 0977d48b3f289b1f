using System;
using System.Collections.Generic;
using System.Linq;

namespace JalriNor.DotNet
{
	public static class ZEnumerableExt
	{
		/// <summary>
		/// Runs action on each item of a copy taken first, so action may change the source.
		/// </summary>
		public static void ForEachSafe<T>(this IEnumerable<T> source, Action<T> action)
		{
			foreach (T item in source.ToList())
			{
				action(item);
			}
		}

		/// <summary>
		/// All items but the last count ones: {a, b, c}.WithoutLast(1) is {a, b}.
		/// </summary>
		public static IEnumerable<T> WithoutLast<T>(this IEnumerable<T> source, int count)
		{
			List<T> items = source.ToList();
			return items.Take(Math.Max(0, items.Count - count));
		}
	}
}
