/*
 * Serializable star reward registered under the reward name "star". Clone copies its count.
 */
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Chest.Common.Reward
{
	[System.Serializable]
	[ZAttRewardName("star")]
	public class ZRewardStarSettings : ZRewardBaseSettings
	{
		public int count;

		public override object Clone ()
		{
			return new ZRewardStarSettings ()
			{
				count = this.count
			};
		}
	}
}
