/*
 * Time-reduce command that is tied to a chest slot. Its clone first runs the base clone to copy
 * the inherited time-reduce fields, then copies the slot index when the target is this type.
 */
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Time.Common.Profile;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
	[System.Serializable]
	public class ZProfileCmdChestUnlockingTimeReduce : ZProfileCmdTimeReduce
	{
		public int slotIndex;



		#region ICloneable
		protected override void DoCloneMembers(ZProfileCmd toObject)
		{
			// base
			base.DoCloneMembers(toObject);

			ZProfileCmdChestUnlockingTimeReduce to = toObject as ZProfileCmdChestUnlockingTimeReduce;

			if (to != null)
			{
				to.slotIndex = this.slotIndex;
			}
		}
		#endregion
	}
}
