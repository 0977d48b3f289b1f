using System.Globalization;

namespace JalriNor.Logic.Actions
{
	/// <summary>
	/// Counts with up to two decimals: 1.5, 2.25.
	/// </summary>
	public abstract class ZActionBaseFloatNumberTo : ZActionBaseNumberTo
	{
		protected override string Format(double value)
		{
			return value.ToString("0.##", CultureInfo.InvariantCulture);
		}
	}
}
