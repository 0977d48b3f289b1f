/*
 * Converts chip rewards between a split string form and ZRewardChipSettings. CreateFromString
 * takes the object key from strs[1] and a count range from strs[2], picking a random count within
 * it; GetString writes the fixed form chip-key-count.
 */
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Settings.Ext;
using FenriNo.Settings.Core;


namespace FenriNo.AppLogic.Upgrade.Common.Reward {
    public class ZRewardChipConvertor : ZRewardConvertorT<ZRewardChipSettings> {
        public override ZRewardChipSettings CreateFromString(string[] strs) {
            ZRange<int> range = ParseRange(strs[2]);
            int count = ZRandomUtility.Range(range.min, range.max);
            // upgradeChip is null when the key is not in the rarity table of the string
            // extensions.
            return new ZRewardChipSettings {
                    upgradeChip = strs[1].ToChipFromKey(),
                    count = count
                };
        }


        public override string GetString(ZRewardChipSettings reward) {
            // Example: key slime with count 3 gives chip-slime-3; the written count is the single
            // rolled value, not the original range.
            return string.Format("{0}{1}{2}{3}{4}", "chip", '-', reward.upgradeChip.upgradableObjectKey, '-', reward.count);
        }
    }
}
