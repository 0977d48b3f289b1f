/*
 * Holds the consumables starting values and limits that ZConsumablesSettingsConvertor fills from
 * the "consumables" JSON section. This includes per-power-up starting counts and prices and
 * per-key chip counts.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Consumables.Common.Settings
{
    [Serializable]
    public class ZConsumablesGeneralSettings
    {
        public int initialGoldValue;
        public int initialGemsValue;
        public int goldExchangeRate;
        public int initialKeys;
        public int maxKeys;
        public TimeSpan keyRestoreDuration;
        public int priceToRestoreKeys;
        public int keysByAd;
        public Dictionary<ZGpPowerUpType, int> initialPowerUps;
        public Dictionary<ZGpPowerUpType, int> powerUpsPrices;
        public Dictionary<string, int> initialChips;

        /// <summary>
        /// Creates the three dictionaries empty so the parser can assign entries by indexer
        /// straight away.
        /// </summary>
        public ZConsumablesGeneralSettings()
        {
            initialChips = new Dictionary<string, int>();
            initialPowerUps = new Dictionary<ZGpPowerUpType, int>();
            powerUpsPrices = new Dictionary<ZGpPowerUpType, int>();
        }
    }
}
