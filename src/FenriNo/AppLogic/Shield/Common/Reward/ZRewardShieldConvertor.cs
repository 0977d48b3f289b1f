/*
 * Converts shield rewards between their string form and settings holding a duration in minutes.
 */
using System;
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Shield.Common.Reward
{
	public class ZRewardShieldConvertor : ZRewardConvertorT<ZRewardShieldSettings>
	{
		public override ZRewardShieldSettings CreateFromString(string[] strs)
		{
			// The second string element is parsed as a minute range, and a random value from it
			// becomes the duration.
			var minutes = ParseRange(strs[1]);
			var delta = ZRandomUtility.Range(minutes.min, minutes.max);

			return new ZRewardShieldSettings
			{
				value = TimeSpan.FromMinutes(delta)
			};
		}

		public override string GetString(ZRewardShieldSettings reward)
		{
			var res = string.Empty;
			// Writes "shield-" plus whole minutes, truncated: 90.5 minutes gives "shield-90".
			res = $"{"shield"}{'-'}{(int)reward.value.TotalMinutes}";
			return res;
        }
    }
}
