/*
 * Chest layouts: each chest type maps to an ordered list of reward table ids, one per reward slot.
 * GenerateRewards draws from these tables in this order.
 */
using System.Collections.Generic;
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Chest.Common.Settings
{
	[System.Serializable]
	public class ZChestSettings
	{
		public List<string> slots;						// chestRewardTable reference

		public ZChestSettings()
		{
			this.slots = new List<string>();
		}
	}

	[System.Serializable]
	public class ZChestsTableSettings
	{
		public Dictionary<string, ZChestSettings> chests;

		public ZChestsTableSettings()
		{
			this.chests = new Dictionary<string, ZChestSettings>();
		}
	}
}
