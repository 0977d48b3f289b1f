/*
 * Supplies analytics user properties for how many chests of each listed type the player has
 * opened, read from the analytics profile data.
 */
using System.Collections.Generic;
using UnityEngine;
using JalriNor.Global;
using FenriNo.AppLogic.Analytics.Client;
using FenriNo.AppLogic.Analytics.Common.Profile.Ext;

namespace FenriNo.AppLogic.Consumables.Client.Analytics
{
    public class ZAnalyticsUserPropertiesProviderChest : MonoBehaviour, ZIAnalyticsUserPropertiesProvider
    {
        /// <summary>
        /// Each entry yields one property, "amount_of_chests_opened_" followed by the type; chest
        /// types missing from this list are not reported.
        /// </summary>
        private static List<string> _chestTypes = new List<string>()
        {
            "wooden",
            "gold",
            "mystic",
            "legendary",
        };

        private Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// The values are computed only here; GetUserProperties returns an empty dictionary until
        /// this has been called.
        /// </summary>
        public void UpdateUserProperties()
        {
            foreach (var chestType in _chestTypes)
            {
                var parameterName = $"amount_of_chests_opened_{chestType}";
                _values[parameterName] = GetOpenedChestsAmount(chestType);
            }
        }

        /// <summary>
        /// This returns the live field, not a copy, so later updates show through any reference the
        /// caller keeps.
        /// </summary>
        public Dictionary<string, object> GetUserProperties()
        {
            return _values;
        }

        /// <summary>
        /// Returns 0 while the profile data has not been loaded, so the property is still set
        /// instead of skipped.
        /// </summary>
        private static int GetOpenedChestsAmount(string chestType)
        {
            if (ZProfileDataAnalyticsManager.instance.profileData == null)
                return 0;
            return ZProfileDataAnalyticsManager.instance.profileData.GetOpenedChestsAmount(chestType);
        }
    }
}
