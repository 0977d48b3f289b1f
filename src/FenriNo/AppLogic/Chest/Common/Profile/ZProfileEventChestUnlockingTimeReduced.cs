/*
 * Time-reduced event that is tied to a chest slot and its chest type. Its clone first copies the
 * inherited time-reduce fields through the base, then copies the slot index and the type.
 * ZProfileDataChestSlot keeps these events in its reduceList.
 */
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Time.Common.Profile;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
	[System.Serializable]
	public class ZProfileEventChestUnlockingTimeReduced : ZProfileEventTimeReduced
	{
		public int slotIndex;
		public string chestType;



		#region ICloneable
		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			// base
			base.DoCloneMembers(toObject);

			ZProfileEventChestUnlockingTimeReduced to = toObject as ZProfileEventChestUnlockingTimeReduced;

			if (to != null)
			{
				to.slotIndex = this.slotIndex;
				to.chestType = string.IsNullOrEmpty(this.chestType) ? string.Empty : string.Copy(this.chestType);
			}
		}
		#endregion
	}
}
