/*
 * Failed time-reduce event that is tied to a chest slot. Its clone first runs the base clone to
 * copy the inherited failure fields, then copies the slot index when the target is this type.
 */
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Time.Common.Profile;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
	[System.Serializable]
	public class ZProfileEventChestUnlockingTimeReduceFailed : ZProfileEventTimeReduceFailed
	{
		public int slotIndex;



		#region ICloneable
		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			// base
			base.DoCloneMembers(toObject);

			ZProfileEventChestUnlockingTimeReduceFailed to = toObject as ZProfileEventChestUnlockingTimeReduceFailed;

			if (to != null)
			{
				to.slotIndex = this.slotIndex;
			}
		}
		#endregion
	}
}
