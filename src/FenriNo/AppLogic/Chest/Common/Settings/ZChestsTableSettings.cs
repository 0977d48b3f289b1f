/*
 * Serializable map from a string key to each chest's slot settings, starting empty.
 */
using System.Collections.Generic;

namespace FenriNo.AppLogic.Chest.Common.Settings
{
    [System.Serializable]
    public class ZChestsTableSettings
    {
        public Dictionary<string, ZChestSettings> chests;

        public ZChestsTableSettings()
        {
            chests = new Dictionary<string, ZChestSettings>();
        }
    }
}
