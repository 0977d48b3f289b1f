/*
 * Time-reduced profile event extended with a chest slot index. Slots keep these events in their
 * reduce lists.
 */
using System;
using FenriNo.AppLogic.Time.Common.Profile;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileEventChestUnlockingTimeReduced : ZProfileEventTimeReduced
    {
        public int slotIndex;
    }
}
