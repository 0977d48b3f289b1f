/*
 * One chest slot in the profile: its index, its state, the chest type, the unlocking start time
 * and the list of time reductions applied to it. Clone deep-copies the reduction list.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
	[System.Serializable]
	public class ZProfileDataChestSlot : ICloneable
	{
		public enum State
		{
			/// <summary>
			/// Undefined has value 0, so a newly created slot starts in this state.
			/// </summary>
			Undefined,
			LockedAndLoaded,
			Unlocking,
			Unlocked,
			// Names the chest system and the chest screens use for the same states.
			Empty = Undefined,
			Closed = LockedAndLoaded,
			UnlockingProgress = Unlocking
		}



		public int index;
		public State state;
		public string chestType;
		public DateTime startTime;
		public List<ZProfileEventChestUnlockingTimeReduced> reduceList;



		public ZProfileDataChestSlot()
		{
			this.reduceList = new List<ZProfileEventChestUnlockingTimeReduced>();
		}



		#region ICloneable
		public object Clone()
		{
			// obj
			ZProfileDataChestSlot obj = new ZProfileDataChestSlot()
			{
				index = index,
				state = state,
				startTime = startTime,
				chestType = string.IsNullOrEmpty(chestType) ? string.Empty : string.Copy(chestType),
			};

			// clone list
			foreach (var item in this.reduceList)
				obj.reduceList.Add(item != null ? item.Clone() as ZProfileEventChestUnlockingTimeReduced : null);

			return obj;
		}
		#endregion
	}
}
