/*
 * Converts map rewards between string form and settings. Parsing reads the rarity from strs[1] and
 * draws a random count from the range in strs[2], so the same string can give different counts.
 * Formatting writes "defence_map-<rarity>-<count>"; for example, rarity 1 and count 3 give
 * "defence_map-1-3".
 */
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Defence.Common.Reward
{
    public class ZRewardDefenceMapConvertor : ZRewardConvertorT<ZRewardDefenceMapSettings>
    {
        public override ZRewardDefenceMapSettings CreateFromString(string[] strs)
        {
            ZRange<int> countRange = ParseRange(strs[2]);
            int count = ZRandomUtility.Range(countRange.min, countRange.max);
            int rarity = int.Parse(strs[1]);

            return new ZRewardDefenceMapSettings()
            {
                rarity = rarity,
                count = count
            };
        }

        public override string GetString(ZRewardDefenceMapSettings reward)
        {
            string str = string.Empty;
            str = string.Format("{0}{1}{2}{3}{4}",
                                "defence_map",
                                '-',
                                reward.rarity,
                                '-',
                                reward.count);
            return str;
        }
    }
}
