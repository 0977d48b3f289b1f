/*
 * Reward settings registered under the name "shield", holding a duration. Clone returns a new
 * instance with the same TimeSpan.
 */
using System;
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Shield.Common.Reward
{
	[Serializable]
	[ZAttRewardName("shield")]
	public class ZRewardShieldSettings : ZRewardBaseSettings
	{
		public TimeSpan value;
		public override object Clone()
		{
			return new ZRewardShieldSettings{ value = value };
		}
	}
}
