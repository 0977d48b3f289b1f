/*
 * Profile event that records a slot starting to unlock: the slot index, the chest type and the
 * start time. Its clone copies all three, and a null or empty type becomes an empty string.
 */
using FenriNo.AppLogic.Profile.Common;
using System;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
	[System.Serializable]
	public class ZProfileEventChestUnlockingStarted : ZProfileEvent
	{
		public int slotIndex;
		public string chestType;
		public System.DateTime startTime;


		#region ICloneable
		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			ZProfileEventChestUnlockingStarted to = toObject as ZProfileEventChestUnlockingStarted;

			if (to != null)
			{
				to.chestType = string.IsNullOrEmpty(this.chestType) ? string.Empty : string.Copy(this.chestType);
				to.slotIndex = this.slotIndex;
				to.startTime = this.startTime;
			}
		}
		#endregion
	}
}
