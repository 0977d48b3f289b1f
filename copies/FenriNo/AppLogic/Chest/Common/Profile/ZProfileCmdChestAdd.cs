/*
 * Serializable profile command carrying a chest type and a star count to add.
 */
using System;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileCmdChestAdd : ZProfileCmd
    {
        public string chestType;
        public int stars;
    }
}
