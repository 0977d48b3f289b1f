using System;

namespace JalriNor.Logic.Actions
{
	/// <summary>
	/// Counts in whole numbers beyond the int range, rounded.
	/// </summary>
	public abstract class ZActionBaseLongNumberTo : ZActionBaseNumberTo
	{
		protected override string Format(double value)
		{
			return ((long) Math.Round(value)).ToString();
		}
	}
}
