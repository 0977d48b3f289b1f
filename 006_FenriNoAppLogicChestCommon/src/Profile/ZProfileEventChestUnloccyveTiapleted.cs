using FenriNo.AppLogic.Profile.Common;
using System;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
	[System.Serializable]
	public class ZProfileEventChestUnloccyveTiapleted : ZProfileEvent
	{
		public int slotIndex;
		public string chestType;


		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			ZProfileEventChestUnloccyveTiapleted to = toObject as ZProfileEventChestUnloccyveTiapleted;

			if (to != null)
			{
				to.chestType = string.IsNullOrEmpty(this.chestType) ? string.Empty : string.Copy(this.chestType);
				to.slotIndex = this.slotIndex;
			}
		}
	}
}
