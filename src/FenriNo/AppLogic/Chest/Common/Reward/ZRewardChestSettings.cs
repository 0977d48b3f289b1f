/*
 * Serializable chest reward registered under the reward name "chest". Clone copies the count and
 * the type, and a null or empty type becomes an empty string.
 */
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Chest.Common.Reward
{
	[System.Serializable]
	[ZAttRewardName("chest")]
	public class ZRewardChestSettings : ZRewardBaseSettings
	{
		public string type;
		public int count;

		public override object Clone ()
		{
			return new ZRewardChestSettings ()
			{
				count = this.count,
				type = string.IsNullOrEmpty(this.type) ? string.Empty : string.Copy(this.type)
			};
		}
	}
}
