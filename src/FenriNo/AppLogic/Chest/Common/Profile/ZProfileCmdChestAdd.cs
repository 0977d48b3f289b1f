/*
 * Profile command that carries a chest type and a star count, with a member-wise clone.
 */
using FenriNo.AppLogic.Profile.Common;
using System;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
	[System.Serializable]
	public class ZProfileCmdChestAdd : ZProfileCmd
	{
		public string chestType;
		public int stars;



		#region ICloneable
		protected override void DoCloneMembers(ZProfileCmd toObject)
		{
			// The cast yields null for a target of another type, and then nothing is copied; a
			// null or empty type is copied as an empty string.
			ZProfileCmdChestAdd to = toObject as ZProfileCmdChestAdd;

			if (to != null)
			{
				to.stars = this.stars;
				to.chestType = string.IsNullOrEmpty(this.chestType) ? string.Empty : string.Copy(this.chestType);
			}
		}
		#endregion
	}
}
