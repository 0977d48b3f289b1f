/*
 * Serializable map from reward table id to that table's weighted reward list, filled by the chest
 * settings parser.
 */
using System.Collections.Generic;

namespace FenriNo.AppLogic.Chest.Common.Settings
{
	[System.Serializable]
	public class ZChestRewardsTableSettings
	{
		public Dictionary<string, ZChestRewardsSettings> tables;



		public ZChestRewardsTableSettings()
		{
			this.tables = new Dictionary<string, ZChestRewardsSettings>();
		}
	}
}
