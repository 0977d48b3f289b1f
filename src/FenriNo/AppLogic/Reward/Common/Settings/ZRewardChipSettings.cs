/*
 * Chip reward: upgrade chip settings resolved from a key in the reward string, plus a count.
 */
namespace FenriNo.AppLogic.Reward.Common.Settings
{
    using System;
    using AppLogic.Upgrade.Common.Settings;

    /// <summary>
    /// Reward chip settings
    /// </summary>
    [Serializable]
    public class ZRewardChipSettings : ZRewardBaseSettings
    {
        public ZUpgradeChipSettings upgradeChip;
        public int count;
    }
}
