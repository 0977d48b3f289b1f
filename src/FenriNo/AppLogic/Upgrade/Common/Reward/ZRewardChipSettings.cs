/*
 * Reward settings for a number of upgrade chips, registered under the reward name chip by
 * attribute. Clone deep-copies the chip settings and keeps a null chip as null.
 */
using System;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Settings;


namespace FenriNo.AppLogic.Upgrade.Common.Reward {
    [Serializable]
    [ZAttRewardName("chip")]
    public class ZRewardChipSettings : ZRewardBaseSettings {
        public ZUpgradeChipSettings upgradeChip;
        public int count;
        
        public override object Clone() {
            return new ZRewardChipSettings {
                upgradeChip = (upgradeChip != null) ? upgradeChip.Clone() as ZUpgradeChipSettings : null,
                count = count       
            };
        }
    }
}
