/*
 * Builds a chest's rewards by drawing once from each slot's reward table, so the array holds one
 * entry per slot, in slot order; an entry can be null.
 */
using System.Collections.Generic;
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Chest.Common.Settings.Ext
{
	public static class ZChestSettingsExt 
	{ 
#region ext func
		public static ZRewardBaseSettings[] GenerateRewards(this ZChestSettings chestSettings, ZChestRewardsTableSettings rewardsTableSettings)
		{
			List<ZRewardBaseSettings> result = new List<ZRewardBaseSettings>();

			// rewards
			foreach (var item in chestSettings.slots)
			{
				// The indexer throws KeyNotFoundException if a slot names a table that is not in
				// the rewards table settings.
				ZRewardBaseSettings rewardSettings = rewardsTableSettings.tables[item].GenerateReward();
				result.Add(rewardSettings);
			}

			// result
			return result.ToArray();
		}
#endregion
	}
}
