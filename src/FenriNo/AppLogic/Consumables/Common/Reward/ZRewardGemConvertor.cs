/*
 * Parses a gem reward by rolling a random amount from the range in strs[1]. It writes a reward
 * back as "gem-" plus that amount.
 */
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Consumables.Common.Reward
{
    public class ZRewardGemConvertor : ZRewardConvertorT<ZRewardGemSettings>
    {
        public override ZRewardGemSettings CreateFromString(string[] strs)
        {            
            var range = ParseRange(strs[1]);
            var value = ZRandomUtility.Range(range.min, range.max);

            return new ZRewardGemSettings
            {
                value = value
            };
        }

        public override string GetString(ZRewardGemSettings reward)
        {
            string result = string.Empty;
            // The rolled amount is written, not the range, so a value of 14 gives "gem-14".
            result = $"gem{'-'}{reward.value}";
            return result;
        }
    }
}
