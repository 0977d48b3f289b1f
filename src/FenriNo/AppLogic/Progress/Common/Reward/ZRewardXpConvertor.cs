/*
 * Converts between reward strings and xp reward settings: a random value is drawn from a range
 * parsed out of the second token, and settings are written back as "xp-<value>".
 */
using System;

using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Progress.Common.Reward
{
	public class ZRewardXpConvertor : ZRewardConvertorT<ZRewardXpSettings>
	{
        // Methods
		public override ZRewardXpSettings CreateFromString(string[] strs)
        {
            // Only strs[1] is read, so an array with fewer than two elements throws here.
            var range = this.ParseRange(strs[1]);
            int value = ZRandomUtility.Range(range.min, range.max);
            return new ZRewardXpSettings() {
                value = value,
            };
        }
        
        public override string GetString(ZRewardXpSettings reward)
        {
            // For a value of 25 this gives "xp-25".
            return string.Format("{0}{1}{2}", "xp", '-', reward.value);
        }
	}
}
