using System;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Profile.Core.Commands;
using FenriNo.Profile.Core.Events;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    /// <summary>
    /// Sets the chest stars total to value.
    /// </summary>
    [Serializable]
    public class ZProfileCmdChestStarsSet : ZProfileCmd
    {
        public int value;
    }
}
