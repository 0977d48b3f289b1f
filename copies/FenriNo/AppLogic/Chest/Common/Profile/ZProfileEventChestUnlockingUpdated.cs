/*
 * Serializable profile event carrying a slot index and that slot's state after an unlocking
 * update.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileEventChestUnlockingUpdated : ZProfileEvent
    {
        public int slotIndex;

        public ZProfileDataChestSlot slot;
    }
}
