/*
 * Converts between string parts and orb reward settings. CreateFromString reads a value range, and
 * optionally a booster range, from the parts and stores a random pick from each range, while
 * GetString writes the chosen values back out joined by dashes.
 */
using System;

using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Ritual.Common.Reward
{
    public class ZRewardOrbConvertor : ZRewardConvertorT<ZRewardOrbSettings>
    {
        public override ZRewardOrbSettings CreateFromString(string[] strs)
        {
            // Requires at least two parts. Index 0 is not read here, and index 1 holds the value
            // range.
            var valueRange = ParseRange(strs[1]);
            var actualvalue = ZRandomUtility.Range(valueRange.min, valueRange.max);
            var boosterActualValue = 0;
            // The booster range is optional; with only two parts the booster stays 0.
            if (strs.Length > 2)
            {
                var bonusRange = ParseRange(strs[2]);
                boosterActualValue = ZRandomUtility.Range(bonusRange.min, bonusRange.max);
            }
            
            var settings = new ZRewardOrbSettings {
                value = actualvalue,
                booster = boosterActualValue
            };

            return settings;
        }

        public override string GetString(ZRewardOrbSettings reward)
        {
            string s = string.Empty;

            // The reward is written as the name "orb" followed by the value and the booster, each
            // separated by a dash. For example, value 1500 with booster 0 gives "orb-1500-0".
            s = $"{"orb"}{'-'}{reward.value}{'-'}{reward.booster}";

            return s;
        }
    }
}
