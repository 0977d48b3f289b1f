/*
 * Profile command that names a slot index and a chest type. Its clone copies both onto a target of
 * the same type and turns a null or empty type into an empty string.
 */
using FenriNo.AppLogic.Profile.Common;
using System;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
	[System.Serializable]
	public class ZProfileCmdChestOpen : ZProfileCmd
	{
		public int slotIndex;
		public string chestType;



		#region ICloneable
		protected override void DoCloneMembers(ZProfileCmd toObject)
		{
			ZProfileCmdChestOpen to = toObject as ZProfileCmdChestOpen;

			if (to != null)
			{
				to.slotIndex = this.slotIndex;
				to.chestType = string.IsNullOrEmpty(this.chestType) ? string.Empty : string.Copy(this.chestType);
			}
		}
		#endregion
	}
}
