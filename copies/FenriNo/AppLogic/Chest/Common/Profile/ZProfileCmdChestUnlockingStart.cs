/*
 * Serializable profile command naming the slot whose chest should start unlocking.
 */
using System;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileCmdChestUnlockingStart : ZProfileCmd
    {
        public int slotIndex;
    }
}
