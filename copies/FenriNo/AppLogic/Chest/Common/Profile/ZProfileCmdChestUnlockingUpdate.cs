/*
 * Serializable profile command naming the slot whose unlocking state is updated.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileCmdChestUnlockingUpdate : ZProfileCmd
    {
        public int slotIndex;
    }
}
