/*
 * Profile command that carries a star count. Its clone copies the count only when the target is
 * the same command type.
 */
using FenriNo.AppLogic.Profile.Common;
using System;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
	[System.Serializable]
	public class ZProfileCmdChestStarsAdd : ZProfileCmd
	{
		public int count;



		#region ICloneable
		protected override void DoCloneMembers(ZProfileCmd toObject)
		{
			ZProfileCmdChestStarsAdd to = toObject as ZProfileCmdChestStarsAdd;

			if (to != null)
			{
				to.count = this.count;
			}
		}
		#endregion
	}
}
