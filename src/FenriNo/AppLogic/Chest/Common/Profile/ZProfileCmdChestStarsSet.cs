/*
 * Profile command that carries a star value. Its clone copies the value only when the target is
 * the same command type.
 */
using FenriNo.AppLogic.Profile.Common;
using System;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
	[System.Serializable]
	public class ZProfileCmdChestStarsSet : ZProfileCmd
	{
		public int value;



		#region ICloneable
		protected override void DoCloneMembers(ZProfileCmd toObject)
		{
			ZProfileCmdChestStarsSet to = toObject as ZProfileCmdChestStarsSet;

			if (to != null)
			{
				to.value = this.value;
			}
		}
		#endregion
	}
}
