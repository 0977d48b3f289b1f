/*
 * Parses a gold reward by rolling a random amount from the range in strs[1]. It writes a reward
 * back as "gold-" plus that amount.
 */
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Consumables.Common.Reward
{
    public class ZRewardGoldConvertor : ZRewardConvertorT<ZRewardGoldSettings>
    {
        public override ZRewardGoldSettings CreateFromString(string[] strs)
        {
            var range = ParseRange(strs[1]);
            var value = ZRandomUtility.Range(range.min, range.max);

            return new ZRewardGoldSettings
            {
                value = value
            };
        }

        public override string GetString(ZRewardGoldSettings reward)
        {
            string result = string.Empty;
            // Only the single rolled value survives, so an amount of 250 gives "gold-250".
            result = $"gold{'-'}{reward.value}";
            return result;
        }
    }
}
