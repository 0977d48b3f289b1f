/*
 * Turns the "consumables" JSON section into a ZConsumablesGeneralSettings and returns it with its
 * settings key. parseMethods maps the section name to ParseGeneralSettings. That method reads the
 * scalar fields, then the powerups and chips arrays, and labels the result with the key from
 * ZSettingsKey, which is the same string as the section name.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Settings.Common;
using Newtonsoft.Json.Linq;
using SettingsInfo = FenriNo.AppLogic.Settings.Common.ZJsonBaseSettingsConvertor.SettingsInfo;
using FenriNo.AppLogic.Consumables.Common.Settings;

namespace FenriNo.AppLogic.Consumables.Common.Settings.Ext
{
    public class ZConsumablesSettingsConvertor : ZJsonBaseSettingsConvertor
    {
        protected override Dictionary<string, Func<JObject, SettingsInfo>> parseMethods
        {
            // Builds a new dictionary on every read.
            get
            {
                return new Dictionary<string, Func<JObject, SettingsInfo>>
                {
                    { "consumables", ParseGeneralSettings }
                };
            }
        }

        private SettingsInfo ParseGeneralSettings(JObject section)
        {
            // key_restore_duration is read as whole seconds, so 1800 becomes a 30-minute TimeSpan.
            var settings = new ZConsumablesGeneralSettings
            {
                initialGoldValue = section.Value<int>("initial_gold"),
                initialGemsValue = section.Value<int>("initial_gems"),
                goldExchangeRate = section.Value<int>("gold_exchange_rate"),
                initialKeys = section.Value<int>("initial_keys"),
                maxKeys = section.Value<int>("max_keys"),
                keyRestoreDuration = TimeSpan.FromSeconds(section.Value<int>("key_restore_duration")),
                priceToRestoreKeys = section.Value<int>("price_to_restore_keys"),
                keysByAd = section.Value<int>("keys_by_ad")
            };

            // Each power-up entry sets both its price and its initial count. The type text goes
            // through ToPowerUpType, so letter case does not matter, and a repeated type keeps the
            // last entry's values.
            foreach(JToken powerupValue in section.Value<JArray>("powerups"))
            {
                ZGpPowerUpType powerUpType = powerupValue.Value<string>("type").ToPowerUpType();
                int initialCount = powerupValue.Value<int>("initial_count");
                int price = powerupValue.Value<int>("price");
                settings.powerUpsPrices[powerUpType] = price;
                settings.initialPowerUps[powerUpType] = initialCount;
            }

            // Chip counts are keyed by the raw key string, so a repeated key keeps the last count.
            foreach (JToken chipValue in section.Value<JArray>("chips"))
            {
                string key = chipValue.Value<string>("key");
                int initialCount = chipValue.Value<int>("initial_count");
                settings.initialChips[key] = initialCount;
            }

            return new SettingsInfo
            {
                key = ZSettingsKey.GetKeyForConsumablesGeneral(),
                settings = settings
            };
        }
    }
}
