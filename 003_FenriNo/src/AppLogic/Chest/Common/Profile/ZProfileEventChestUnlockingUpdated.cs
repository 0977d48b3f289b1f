using System;
using FenriNo.Profile.Core.Events;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    /// <summary>
    /// Carries the whole slot state along with its index.
    /// </summary>
    [Serializable]
    public class ZProfileEventChestUnlockingUpdated : ZProfileEvent
    {
        public int slotIndex;

        public ZProfileDataChestSlot slot;
    }
}
