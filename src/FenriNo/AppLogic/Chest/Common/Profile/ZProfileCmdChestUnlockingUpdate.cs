/*
 * Profile command that names a slot index. Its clone copies the index only when the target is the
 * same command type.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
	[System.Serializable]
	public class ZProfileCmdChestUnlockingUpdate : ZProfileCmd
	{
		public int slotIndex;


		#region ICloneable
		protected override void DoCloneMembers(ZProfileCmd toObject)
		{
			ZProfileCmdChestUnlockingUpdate to = toObject as ZProfileCmdChestUnlockingUpdate;

			if (to != null)
			{
				to.slotIndex = this.slotIndex;
			}
		}
		#endregion
	}
}
