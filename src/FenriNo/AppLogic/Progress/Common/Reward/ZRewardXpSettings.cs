/*
 * Carries the xp amount of a reward registered under the name "xp", and Clone copies that single
 * value.
 */
using System;

using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Progress.Common.Reward
{
	[System.Serializable()]
    [ZAttRewardName("xp")]
	public class ZRewardXpSettings : ZRewardBaseSettings
	{
		public int value;

        public override object Clone()
        {
            return new ZRewardXpSettings() {
                value = this.value,
            };
        }
	}
}
