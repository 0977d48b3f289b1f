/*
 * Yields one config section for each configured name, each loaded from resources under a folder
 * named after the current environment, and loads them only as the caller enumerates.
 */
using System.Collections.Generic;
using JalriNor.Data;
using JalriNor.Global;

namespace FenriNo.AppLogic.Config
{
	public class ZEnvironmentsConfigSeeder : ZConfigSeeder
	{
		public override IEnumerable<ZSection> GetConfigs()
		{
			var configNames = ZEnvironmentsConfig.instance.configNames;
			// The name count is read once, before the loop starts.
			for (int count = configNames.Count, cIt = 0; cIt < count; ++cIt)
			{
				var name = configNames[cIt];
				// For example, environment "dev" and name "economy" give the resource path
				// "dev/economy".
				var path = string.Format("{0}/{1}", ZEnvironmentsConfig.instance.currentEnvironment, name);
				var section = ZSection.LoadFromResources(path);
              
				yield return section;
			}
		}
	}
}
