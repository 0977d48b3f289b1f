/*
 * Profile event that records a new next chest type. Its clone copies the type, turning a null or
 * empty type into an empty string.
 */
using FenriNo.AppLogic.Profile.Common;
using System;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
	[System.Serializable]
	public class ZProfileEventChestNextTypeChanged : ZProfileEvent
	{
		public string chestType;

		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			ZProfileEventChestNextTypeChanged to = toObject as ZProfileEventChestNextTypeChanged;

			if (to != null)
			{
				to.chestType = string.IsNullOrEmpty(this.chestType) ? string.Empty : string.Copy(this.chestType);
			}
		}
	}
}
