/*
 * Serializable map from a string key to chest unlocking settings, created empty by the
 * constructor.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Chest.Common.Settings
{
    [System.Serializable]
    public class ZChestUnlockingHolderSettings
    {
        public Dictionary<string, ZChestUnlockingSettings> chestSettingsDict;

        public ZChestUnlockingHolderSettings()
        {
            chestSettingsDict = new Dictionary<string, ZChestUnlockingSettings>();
        }
    }
}
