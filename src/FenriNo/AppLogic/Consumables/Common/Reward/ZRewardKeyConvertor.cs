/*
 * Parses a key reward by rolling a random count from the range in strs[1]. It writes a reward back
 * as "key-" plus that count.
 */
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Consumables.Common.Reward
{
    public class ZRewardKeyConvertor : ZRewardConvertorT<ZRewardKeySettings>
    {
        public override ZRewardKeySettings CreateFromString(string[] strs)
        {
            var range = ParseRange(strs[1]);
            var count = ZRandomUtility.Range(range.min, range.max);

            return new ZRewardKeySettings
            {
                count = count
            };
        }

        public override string GetString(ZRewardKeySettings reward)
        {
            string result = string.Empty;
            // The rolled count is written rather than the range, so a count of 3 gives "key-3".
            result = $"key{'-'}{reward.count}";
            return result;
        }
    }
}
