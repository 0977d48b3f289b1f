/*
 * Profile event that reports an unlocking update for a slot index, together with a snapshot of the
 * slot.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
	[System.Serializable]
	public class ZProfileEventChestUnlockingUpdated : ZProfileEvent
	{
		public int slotIndex;
		public ZProfileDataChestSlot slot;



		#region ICloneable
		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			ZProfileEventChestUnlockingUpdated to = toObject as ZProfileEventChestUnlockingUpdated;

			if (to != null)
			{
				to.slotIndex = this.slotIndex;
				// The slot snapshot is deep-cloned, so the copied event does not share its slot or
				// that slot's reduction list.
				to.slot = this.slot != null ? this.slot.Clone() as ZProfileDataChestSlot : null;
			}
		}
		#endregion
	}
}
