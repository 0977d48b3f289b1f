/*
 * Profile event that records a star total changing from an old value to a new one. Its clone
 * copies both values onto a target of the same type.
 */
using FenriNo.AppLogic.Profile.Common;
using System;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
	[System.Serializable]
	public class ZProfileEventChestStarsSet : ZProfileEvent
	{
		public int oldValue;
		public int newValue;

		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			ZProfileEventChestStarsSet to = toObject as ZProfileEventChestStarsSet;

			if (to != null)
			{
				to.oldValue = this.oldValue;
				to.newValue = this.newValue;
			}
		}
	}
}
