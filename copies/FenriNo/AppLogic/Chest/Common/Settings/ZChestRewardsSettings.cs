/*
 * Serializable weighted reward list for one reward table; each entry pairs a reward string with
 * its draw weight.
 */
using FenriNo.Settings.Core;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Chest.Common.Settings
{
	[System.Serializable]
	public class ZChestRewardsSettings
	{
		public List<ZWeightValue<string>> rewards;							// rewardRef and weight

		public ZChestRewardsSettings()
		{
			this.rewards = new List<ZWeightValue<string>>();
		}

	}
}
