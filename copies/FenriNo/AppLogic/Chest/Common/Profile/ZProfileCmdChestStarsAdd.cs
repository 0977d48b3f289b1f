/*
 * Serializable profile command carrying a number of chest stars to add.
 */
using System;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileCmdChestStarsAdd : ZProfileCmd
    {
        public int count;
    }
}
