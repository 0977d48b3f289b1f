using System;

namespace JalriNor.Logic.Actions
{
	/// <summary>
	/// Counts in whole numbers, rounded.
	/// </summary>
	public abstract class ZActionBaseIntNumberTo : ZActionBaseNumberTo
	{
		protected override string Format(double value)
		{
			return ((int) Math.Round(value)).ToString();
		}
	}
}
