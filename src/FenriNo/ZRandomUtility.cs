using System.Collections.Generic;
using JalriNor;

namespace FenriNo
{
	/// <summary>
	/// Random picks of the game's logic, drawn from ZMath's generator.
	/// </summary>
	public static class ZRandomUtility
	{
		/// <summary>
		/// An int from min up to, not including, max, so Range(1, 7) is a die.
		/// </summary>
		public static int Range(int min, int max)
		{
			return ZMath.RandomRange(min, max);
		}

		/// <summary>
		/// A number from 0 up to, not including, 1.
		/// </summary>
		public static float Random0_1()
		{
			return ZMath.Random0_1();
		}

		public static float Range(float min, float max)
		{
			return ZMath.RandomRange(min, max);
		}

		/// <summary>
		/// One key picked with the chance of its weight among all weights.
		/// </summary>
		public static T RandomValue<T>(Dictionary<T, float> weights)
		{
			return ZMath.RandomValue(weights);
		}
	}
}
