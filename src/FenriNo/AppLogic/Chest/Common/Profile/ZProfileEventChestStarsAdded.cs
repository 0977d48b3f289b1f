/*
 * Profile event that records a number of stars added. Its clone copies the value only when the
 * target is the same event type.
 */
using FenriNo.AppLogic.Profile.Common;
using System;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
	[System.Serializable]
	public class ZProfileEventChestStarsAdded : ZProfileEvent
	{
		public int value;

		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			ZProfileEventChestStarsAdded to = toObject as ZProfileEventChestStarsAdded;

			if (to != null)
			{
				to.value = this.value;
			}
		}
	}
}
