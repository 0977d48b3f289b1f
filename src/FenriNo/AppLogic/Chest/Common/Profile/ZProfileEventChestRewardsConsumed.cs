/*
 * Profile event that records the rewards taken from a slot's chest, together with the slot index
 * and the chest type. Its clone deep-copies the reward array.
 */
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Reward.Common.Settings;
using System;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
	[System.Serializable]
	public class ZProfileEventChestRewardsConsumed : ZProfileEvent
	{
		public int slotIndex;
		public string chestType;
		public ZRewardBaseSettings[] consumedRewards;



		#region ICloneable
		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			ZProfileEventChestRewardsConsumed to = toObject as ZProfileEventChestRewardsConsumed;

			if (to != null)
			{
				to.slotIndex = this.slotIndex;
				to.chestType = string.IsNullOrEmpty(this.chestType) ? string.Empty : string.Copy(this.chestType);
				// A null array stays null. Otherwise a new array of the same length is filled
				// below, so the copy never shares the source array.
				to.consumedRewards = this.consumedRewards != null ? new ZRewardBaseSettings[this.consumedRewards.Length] : null;

				if (this.consumedRewards != null)
				{
					for (int i = 0; i < this.consumedRewards.Length; i++)
					{
						var rewardSettings = this.consumedRewards[i];

						// Each reward is cloned on its own and null entries stay null; for
						// example, three rewards with a null in the middle give a three-entry copy
						// with the same null position.
						to.consumedRewards[i] = rewardSettings != null ? rewardSettings.Clone() as ZRewardBaseSettings : null;
					}
				}
			}
		}
		#endregion
	}
}
