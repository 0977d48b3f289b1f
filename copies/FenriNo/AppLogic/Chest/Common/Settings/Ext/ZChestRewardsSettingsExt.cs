/*
 * Draws one reward from a chest reward table. Each entry's weight is stored under its reward
 * string, a weighted random pick chooses one string, and the factory builds settings from that
 * string. A duplicate reward string makes Add throw, and an empty pick returns null.
 */
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings.Ext;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Chest.Common.Settings.Ext
{
	public static class ZChestRewardsSettingsExt
	{
		public static ZRewardBaseSettings GenerateReward(this ZChestRewardsSettings rewardsSettings)
		{
			ZRewardBaseSettings result = null;
			Dictionary<string, float> weightDict = new Dictionary<string, float>();

			// fill weight dict
			foreach (var item in rewardsSettings.rewards)
				weightDict.Add(item.value, item.weight);
			// generate string
			string rewardStr = ZRandomUtility.RandomValue(weightDict);
			// generate result
			if (!string.IsNullOrEmpty(rewardStr))
				result = ZRewardSettingsFactory.Create(rewardStr);

			return result;
		}
	}
}
