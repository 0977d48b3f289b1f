/*
 * Serializable unlock parameters for a chest type: unlock duration, gems, ad time reduction and ad
 * use limit.
 */
using System;

namespace FenriNo.AppLogic.Chest.Common.Settings
{
    [Serializable]
    public class ZChestUnlockingSettings
    {
        public string chestType;
        public TimeSpan duration;
        public int gems;
        public TimeSpan adsReduceTime;
        public int adsLimit;
    }
}
