/*
 * Serializable state of one chest slot: its index, lifecycle state, chest type, unlock start time
 * and the time-reduction events applied to it.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileDataChestSlot
    {
        public int index;
        public State state;
        public string chestType;

        public DateTime startTime;

        public List<ZProfileEventChestUnlockingTimeReduced> reduceList;

        public ZProfileDataChestSlot()
        {
            reduceList = new List<ZProfileEventChestUnlockingTimeReduced>();
        }

        public enum State
        {
            /// <summary>
            /// Undefined is the enum's zero value, so an unset state reads as Undefined.
            /// </summary>
            Undefined,
            LockedAndLoaded,
            Unlocking,
            Unlocked
        }
    }
}
