/*
 * Time-reduce profile command extended with the index of the chest slot whose unlock time it
 * shortens.
 */
using System;
using FenriNo.AppLogic.Time.Common.Profile;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileCmdChestUnlockingTimeReduced : ZProfileCmdTimeReduce
    {
        public int slotIndex;
    }
}
