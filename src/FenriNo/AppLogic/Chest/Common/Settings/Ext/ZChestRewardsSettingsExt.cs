/*
 * Draws one reward from a weighted list. The weights are put into a dictionary keyed by reward
 * value, and ZMath picks one key by weight. A reward settings object is then created from that
 * key, and null is returned when no key comes back.
 */
using System.Collections.Generic;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings.Ext;
using JalriNor;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Chest.Common.Settings.Ext
{
    public static class ZChestRewardsSettingsExt
    {
        public static ZRewardBaseSettings GenerateReward(this ZChestRewardsSettings rewardsSettings)
        {
            ZRewardBaseSettings result = null;

            var rewardRanges = new Dictionary<string, float>();
            foreach (var weightValue in rewardsSettings.rewards)
            {
                // Dictionary.Add throws on a duplicate key, so each reward value may appear only
                // once in the list.
                rewardRanges.Add(weightValue.value, weightValue.weight);
            }
            var random = ZMath.RandomValue(rewardRanges);
            if (!string.IsNullOrEmpty(random))
            {
                result = ZRewardSettingsFactory.Create(random);
            }
                
            return result;
        }
    }
}
