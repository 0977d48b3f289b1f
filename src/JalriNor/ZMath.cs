using System;
using System.Collections.Generic;

namespace JalriNor
{
	/// <summary>
	/// Number helpers and the random numbers of the game, all from one generator.
	/// </summary>
	public static class ZMath
	{
		private static Random _random = new Random();

		/// <summary>
		/// A number from 0 up to, not including, 1.
		/// </summary>
		public static float Random0_1()
		{
			lock (_random)
			{
				return (float) _random.NextDouble();
			}
		}

		/// <summary>
		/// An int from min up to, not including, max; min itself when max is not above it.
		/// </summary>
		public static int RandomRange(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}

			lock (_random)
			{
				return _random.Next(min, max);
			}
		}

		/// <summary>
		/// A float from min to max.
		/// </summary>
		public static float RandomRange(float min, float max)
		{
			return min + (max - min) * Random0_1();
		}

		/// <summary>
		/// One key picked with the chance of its weight among all weights. For example, weights 1
		/// and 3 pick the second key three times out of four. Keys of weight 0 or less are never
		/// picked; with no positive weight the default of T comes back.
		/// </summary>
		public static T RandomValue<T>(Dictionary<T, float> weights)
		{
			float total = 0f;
			foreach (KeyValuePair<T, float> pair in weights)
			{
				if (pair.Value > 0f)
				{
					total += pair.Value;
				}
			}

			if (total <= 0f)
			{
				return default(T);
			}

			float point = Random0_1() * total;
			T last = default(T);
			foreach (KeyValuePair<T, float> pair in weights)
			{
				if (pair.Value <= 0f)
				{
					continue;
				}

				last = pair.Key;
				if (point < pair.Value)
				{
					return pair.Key;
				}

				point -= pair.Value;
			}

			// Rounding can leave the point just past the sum; it then falls on the last key.
			return last;
		}

		public static int ClampMax(int value, int max)
		{
			return value > max ? max : value;
		}

		public static float ClampMax(float value, float max)
		{
			return value > max ? max : value;
		}
	}
}
