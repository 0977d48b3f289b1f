/*
 * An event naming the slot index and chest type of a finished chest unlock. Its clone copies both
 * fields, and a null chest type becomes an empty string.
 */
using FenriNo.AppLogic.Profile.Common;
using System;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
	[System.Serializable]
	public class ZProfileEventChestUnlockingCompleted : ZProfileEvent
	{
		public int slotIndex;
		public string chestType;


		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			ZProfileEventChestUnlockingCompleted to = toObject as ZProfileEventChestUnlockingCompleted;

			if (to != null)
			{
				to.chestType = string.IsNullOrEmpty(this.chestType) ? string.Empty : string.Copy(this.chestType);
				to.slotIndex = this.slotIndex;
			}
		}
	}
}
