/*
 * Serializable profile command naming the slot index and chest type of a chest to open.
 */
using System;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileCmdChestOpen : ZProfileCmd
    {
        public int slotIndex;
        public string chestType;
    }
}
