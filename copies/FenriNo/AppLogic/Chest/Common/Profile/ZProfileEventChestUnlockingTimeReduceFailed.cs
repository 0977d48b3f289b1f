/*
 * Time-reduce-failed profile event extended with the index of the chest slot it concerns.
 */
using System;
using FenriNo.AppLogic.Time.Common.Profile;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileEventChestUnlockingTimeReduceFailed : ZProfileEventTimeReduceFailed
    {
        public int slotIndex;
    }
}
