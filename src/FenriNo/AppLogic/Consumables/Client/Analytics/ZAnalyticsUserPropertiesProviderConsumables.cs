/*
 * Supplies analytics user properties for current gold and gem balances, read from
 * ZConsumablesManager. It also reports total gold and gems spent, read from the analytics profile
 * data. UpdateUserProperties fills the dictionary that GetUserProperties returns.
 */
using System.Collections.Generic;
using UnityEngine;
using JalriNor.Global;
using FenriNo.AppLogic.Analytics.Client;
using FenriNo.AppLogic.Analytics.Common.Profile.Ext;

namespace FenriNo.AppLogic.Consumables.Client.Analytics
{
    public class ZAnalyticsUserPropertiesProviderConsumables : MonoBehaviour, ZIAnalyticsUserPropertiesProvider
    {
        private Dictionary<string, object> _values = new Dictionary<string, object>();

        public void UpdateUserProperties()
        {
            // Balances come from the consumables manager, while the spent totals come from the
            // analytics profile data. The two sources are read separately at update time.
            _values["gold_amount"] = GetGoldAmount();
            _values["gold_amount_spent"] = GetGoldAmountSpent();
            _values["gems_amont"] = GetGemsAmount();
            _values["gems_amount_spent"] = GetGemsAmountSpent();
        }

        public Dictionary<string, object> GetUserProperties()
        {
            return _values;
        }

        private static int GetGoldAmount()
        {
            return ZConsumablesManager.instance.goldValue;
        }

        /// <summary>
        /// Spent totals fall back to 0 while the profile data is null. Mathf.Abs reports them as
        /// positive numbers whatever sign is stored.
        /// </summary>
        private static int GetGoldAmountSpent()
        {
            if (ZProfileDataAnalyticsManager.instance.profileData == null)
                return 0;
            return Mathf.Abs(ZProfileDataAnalyticsManager.instance.profileData.GetSpentConsumablesAmount("gold"));
        }

        private static int GetGemsAmount()
        {
            return ZConsumablesManager.instance.gemsValue;
        }

        private static int GetGemsAmountSpent()
        {
            if (ZProfileDataAnalyticsManager.instance.profileData == null)
                return 0;
            // The spent lookup uses the key "gem" for gems, while the gold lookup uses "gold".
            return Mathf.Abs(ZProfileDataAnalyticsManager.instance.profileData.GetSpentConsumablesAmount("gem"));
        }
    }
}
