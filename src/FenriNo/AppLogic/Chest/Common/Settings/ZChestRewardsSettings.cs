/*
 * Serializable weighted list of reward values for one rewards table, starting empty.
 */
using System.Collections.Generic;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Chest.Common.Settings
{
    [System.Serializable]
    public class ZChestRewardsSettings
    {
        public List<ZWeightValue<string>> rewards;

        public ZChestRewardsSettings()
        {
            rewards = new List<ZWeightValue<string>>();
        }
    }
}
