/*
 * Serializable profile event marking that the chest of the given type in a slot finished
 * unlocking.
 */
using System;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileEventChestUnlockingCompleted : ZProfileEvent
    {
        public int slotIndex;
        public string chestType;
    }
}
