using System.Collections.Generic;

namespace JalriNor.Global
{
	/// <summary>
	/// A source of config sections, each named after its config.
	/// </summary>
	public abstract class ZConfigSeeder
	{
		public abstract IEnumerable<ZSection> GetConfigs();
	}
}
