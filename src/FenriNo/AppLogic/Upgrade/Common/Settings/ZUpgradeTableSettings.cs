using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Upgrade.Common.Settings
{
	/// <summary>
	/// Every upgrade the player can start, in the order of the settings.
	/// </summary>
	[Serializable]
	public class ZUpgradeTableSettings
	{
		public List<ZUpgradeSettings> items;

		public ZUpgradeTableSettings()
		{
			items = new List<ZUpgradeSettings>();
		}
	}
}
