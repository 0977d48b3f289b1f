/*
 * Serializable profile event recording the slot, the chest type and the start time of an unlock
 * that began.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileEventChestUnlockingStarted : ZProfileEvent
    {
        public int slotIndex;
        public string chestType;
        public DateTime startTime;
    }
}
