using System.Collections.Generic;
using JalriNor.Skeleton;

namespace JalriNor.Global
{
	/// <summary>
	/// The configs of the game by name. Each is read once, on first use, from the JSON file
	/// config/&lt;name&gt;.json of the resources folder: GetConfig("network") reads
	/// Assets/Resources/config/network.json.
	/// </summary>
	public class ZConfigManager : ZNewGlob<ZConfigManager>
	{
		private const string _configFolder = "config";

		private Dictionary<string, ZSection> _configs = new Dictionary<string, ZSection>();

		/// <summary>
		/// A config with no file throws KeyNotFoundException naming it.
		/// </summary>
		public ZSection GetConfig(string configName)
		{
			ZSection config;
			if (!_configs.TryGetValue(configName, out config))
			{
				config = ZSection.LoadFromResources(string.Format("{0}/{1}", _configFolder, configName));
				if (config == null)
				{
					throw new KeyNotFoundException(string.Format("no config \"{0}\" in the resources folder", configName));
				}

				_configs[configName] = config;
			}

			return config;
		}
	}
}
