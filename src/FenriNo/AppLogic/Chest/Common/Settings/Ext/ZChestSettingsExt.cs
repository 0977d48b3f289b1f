/*
 * Builds a chest's rewards by looking up each of its slot names in the rewards table and drawing
 * one reward per slot, in slot order.
 */
using System.Collections.Generic;
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Chest.Common.Settings.Ext
{
    public static class ZChestSettingsExt
    {
        public static ZRewardBaseSettings[] GenerateRewards(
            this ZChestSettings chestSettings,
            ZChestRewardsTableSettings rewardsTableSettings)
        {
            var result = new List<ZRewardBaseSettings>();
            foreach (var chestSlot in chestSettings.slots)
            {
                // The indexer throws when a slot name has no table. A null draw is still added, so
                // the array length always equals the slot count.
                var rewardsSettings = rewardsTableSettings.tables[chestSlot];
                var reward = rewardsSettings.GenerateReward();
                result.Add(reward);
            }

            return result.ToArray();
        }
    }
}
