/*
 * Serializable profile command carrying an absolute value to set the chest stars to.
 */
using System;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileCmdChestStarsSet : ZProfileCmd
    {
        public int value;
    }
}
