/*
 * Serializable map from a slot name to the weighted reward list drawn for that slot, starting
 * empty.
 */
using System.Collections.Generic;

namespace FenriNo.AppLogic.Chest.Common.Settings
{
    [System.Serializable]
    public class ZChestRewardsTableSettings
    {
        public Dictionary<string, ZChestRewardsSettings> tables;

        public ZChestRewardsTableSettings()
        {
            tables = new Dictionary<string, ZChestRewardsSettings>();
        }
    }
}
