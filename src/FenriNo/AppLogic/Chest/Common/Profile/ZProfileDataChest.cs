/*
 * Serializable chest profile state: the slot list, a chest counter, the next chest type, a chest
 * index and the star total. Clone makes a deep copy, so edits to the copy do not reach the
 * original's slots.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
	[System.Serializable]
	public class ZProfileDataChest : ICloneable
	{
		public List<ZProfileDataChestSlot> slots;
		public int chestCounter;
		public string nextChestType;
		public int bigChestIndex;
		public int stars;



		public ZProfileDataChest()
		{
			this.slots = new List<ZProfileDataChestSlot>();
		}



		#region ICloneable
		public object Clone()
		{
			// obj
			ZProfileDataChest obj = new ZProfileDataChest()
			{
				stars = this.stars,
				chestCounter = this.chestCounter,
				bigChestIndex = this.bigChestIndex,
				nextChestType = string.IsNullOrEmpty(this.nextChestType) ? string.Empty : string.Copy(this.nextChestType),
			};

			// clone list
			foreach (var item in this.slots)
				obj.slots.Add(item != null ? item.Clone() as ZProfileDataChestSlot : null);

			return obj;
		}
		#endregion
	}
}
