/*
 * Parses a power-up reward from tokens: the type comes from strs[1] via ToPowerUpType and a random
 * count from the range in strs[2], while strs[0] is not read. GetString writes "powerup-", then
 * the lowercased type name, then "-" and the count.
 */
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Settings.Ext;
using FenriNo.AppLogic.Reward.Common.Settings;
using ZRewardPowerUpSettings = FenriNo.AppLogic.Consumables.Common.Reward.ZRewardPowerUpSettings;

namespace FenriNo.Gameplay.Common.Reward
{
    public class ZRewardPowerUpConvertor : ZRewardConvertorT<ZRewardPowerUpSettings>
    {
        public override ZRewardPowerUpSettings CreateFromString(string[] strs)
        {
            var range = ParseRange(strs[2]);
            var count = ZRandomUtility.Range(range.min, range.max);
            
            return new ZRewardPowerUpSettings
            {
                type = strs[1].ToPowerUpType(),
                count = count
            };
        }

        public override string GetString(ZRewardPowerUpSettings reward)
        {
            // The type name is lowercased here, and ToPowerUpType capitalizes the first letter
            // again when parsing.
            return $"powerup{'-'}{reward.type.ToString().ToLower()}{'-'}{reward.count}";
        }
    }
}
